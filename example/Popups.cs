// The popup prefabs (Resources "Popups/<name>") and the menu's quest buttons, as builders: each makes the objects and wires the fields its code needs.
using System;
using System.Collections.Generic;
using GameCore.Views;
using I2.Loc;
using MidaVel.PopupMediator;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Registers the builder of every menu popup.
    public static void RegisterPopups()
    {
        // The strings after each builder are the popup's button field names; each gets a
        // PopupButton child before the builder runs.
        Popup<StartLevelPopup>(StartLevel, "playButton", "closeButton");
        Popup<BuyBoosterPopup>(BuyBooster, "buyButton", "closeButton");
        Popup<LivesShopPopup>(LivesShop, "refillButton", "closeButton");
        Popup<DailySpinPopup>(DailySpin, "spinButton", "claimButton", "closeButton");
        Popup<StarQuestPopup>(StarQuest, "chestButton", "openChestButton", "claimChestButton", "continueButton", "closeAllButton", "closeButton");
        Popup<EmojiQuestPopup>(EmojiQuest, "chestButton", "openChestButton", "claimChestButton", "continueButton", "closeAllButton", "closeButton");
        Popup<SettingsPopup>(Settings, "musicButton", "soundButton", "langButton", "creditsButton", "closeButton");
        Popup<EBCreditsPopup>(p => Text("Credits", p.transform, "Credits"), "closeButton");
        // This popup's close field is named "closeBtn", not "closeButton".
        Popup<ChapterUnlockedPopup>(p => Text("Header", p.transform, "New chapter unlocked!"), "closeBtn");
    }

    // Registers a popup prefab under "Popups/<class name>": a root with a Canvas and a GraphicRaycaster, the popup
    // without in and out animations, a full-screen background that catches the pointer so that nothing under the popup
    // gets it, and for each named field a child PopupButton of that name (press it by the name);
    // fill then adds what else the popup reads. Fields left empty get blanks.
    public static void Popup<T>(Action<T> fill, params string[] buttons) where T : Popup
    {
        Host.RegisterPrefab("Popups/" + typeof(T).Name, () =>
        {
            // The class name serves as both the resource path and the root's name, for example
            // "Popups/StartLevelPopup".
            var popup = Canvas(typeof(T).Name).gameObject.AddComponent<T>();
            popup.animateIn = popup.animateOut = false;
            var background = Make("Background", popup.transform).AddComponent<Image>().rectTransform;
            // Anchors spanning 0 to 1 with a zero sizeDelta stretch the background exactly over
            // the whole popup.
            background.anchorMin = Vector2.zero;
            background.anchorMax = Vector2.one;
            background.sizeDelta = Vector2.zero;
            foreach (var name in buttons)
            {
                var button = Make(name, popup.transform).AddComponent<PopupButton>();
                // The added Image becomes the button's target graphic, so Button.image returns
                // this same Image, which Settings relies on.
                button.targetGraphic = button.gameObject.AddComponent<Image>();
                Set(popup, name, button);
            }
            // fill runs after the button loop, so builders can already use button fields such as
            // spinButton or musicButton. A null fill, as the rockets overlay passes, only leaves
            // the buttons.
            fill?.Invoke(popup);
            return popup.gameObject;
        });
    }

    static void StartLevel(StartLevelPopup popup)
    {
        popup.Header = Text("Header", popup.transform, "Level {0}");
        popup.boosterButtons = BoosterToggles(popup.transform);
    }

    // The three pre-game boosters to choose: a button each with its count, chosen mark and buy overlay.
    static BoosterButtonController BoosterToggles(Transform parent)
    {
        var boosters = Make("Boosters", parent).AddComponent<BoosterButtonController>();
        var names = new[] { "BoosterBomb", "BoosterArrow", "BoosterAcorn" };
        boosters.boosterButtons = new Button[3];
        boosters.boosterLabel = new GameObject[3];
        boosters.boosterButtonActiveBg = new GameObject[3];
        boosters.boosterButtonInactiveBg = new GameObject[3];
        boosters.checkMarks = new GameObject[3];
        var overlays = new GameObject[3];
        var icons = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            var button = boosters.boosterButtons[i] = Button(names[i], boosters.transform, "");
            icons[i] = button.GetComponent<Image>();
            // The label is read before the Chosen and Buy texts are added, so index 0 can only be
            // a text that Button itself created.
            boosters.boosterLabel[i] = button.GetComponentsInChildren<TextMeshProUGUI>(true)[0].gameObject;
            boosters.boosterButtonActiveBg[i] = Make("Active", button.transform);
            boosters.boosterButtonInactiveBg[i] = Make("Inactive", button.transform);
            boosters.checkMarks[i] = Text(names[i] + "Chosen", button.transform, "chosen").gameObject;
            // The chosen mark starts hidden; only the Active and Inactive backgrounds and the buy
            // "+" stay as made.
            boosters.checkMarks[i].SetActive(false);
            overlays[i] = Text(names[i] + "Buy", button.transform, "+").gameObject;
        }
        // The buy overlays and icons are collected in locals during the loop and assigned by field
        // name once all three exist.
        Set(boosters, "buyOverlays", overlays);
        Set(boosters, "boosterIcons", icons);
        return boosters;
    }

    static void BuyBooster(BuyBoosterPopup popup)
    {
        // The header and description carry Localize components but no term here.
        Set(popup, "headerLoc", Text("Header", popup.transform, "").gameObject.AddComponent<Localize>());
        Set(popup, "descriptionLoc", Text("Description", popup.transform, "").gameObject.AddComponent<Localize>());
        Set(popup, "costText", Text("Cost", popup.transform, ""));
        Set(popup, "cantAffordOverlay", Text("CantAfford", popup.transform, "Not enough coins").gameObject);
    }

    static void LivesShop(LivesShopPopup popup)
    {
        popup.totalLivesText = Text("Lives", popup.transform, "");
        popup.timerText = Text("NextLife", popup.transform, "");
        popup.costText = Text("Cost", popup.transform, "");
    }

    // The wheel: eight slices of 45 degrees, each giving an item of the inventory.
    static void DailySpin(DailySpinPopup popup)
    {
        // spinButton is already set, because Popup creates the buttons before calling fill.
        Text("Label", popup.spinButton.transform, "Spin");
        var wheel = popup.spinWheel = Make("Wheel", popup.transform).AddComponent<DailySpinController>();
        Set(wheel, "spinner", Make("Spinner", wheel.transform).transform);
        Set(wheel, "minTorque", 300f);
        Set(wheel, "maxTorque", 600f);
        Set(wheel, "minDelay", 1f);
        Set(wheel, "maxDelay", 2f);
        Set(wheel, "friction", 200f);
        // Eight rewards of 45 degrees each cover the full 360-degree wheel.
        wheel.rewards = new List<SpinReward>();
        // COINS appears twice, at slices 0 and 4.
        var items = new[] { Player.playerItems.COINS, Player.playerItems.BOOSTER_1, Player.playerItems.POWERUP_1, Player.playerItems.BOOSTER_2,
            Player.playerItems.COINS, Player.playerItems.POWERUP_3, Player.playerItems.BOOSTER_3, Player.playerItems.POWERUP_6 };
        foreach (var item in items)
            wheel.rewards.Add(new SpinReward { degrees = 45f, reward = new GameCore.SpinTheWheel.SpinReward { ItemType = item, rewardNumber = item == Player.playerItems.COINS ? 100 : 1 } });
    }

    static void StarQuest(StarQuestPopup popup)
    {
        popup.starQuestPanel = Make("Progress", popup.transform);
        popup.starCountText = Text("Stars", popup.starQuestPanel.transform, "Collect 0 stars to open the chest");
        popup.animatedStarPanel = Make("Chest", popup.transform);
        // The new lists are assigned to the popup and passed to Gifts in the same expression, so
        // Gifts fills the popup's own lists.
        Gifts(popup.animatedStarPanel.transform, popup.gifts = new List<Image>(), popup.giftsNumber = new List<TextMeshProUGUI>());
        popup.starQuestRewards = new List<StarQuestPopup.StarQuestReward>();
        foreach (var item in new[] { Player.playerItems.bombBooster, Player.playerItems.arrowBooster, Player.playerItems.acornBooster })
            popup.starQuestRewards.Add(new StarQuestPopup.StarQuestReward { giftsType = item, number = 2 });
        // The range is stored as a Vector2 with 50 and 150 as its components.
        popup.coinRewardRange = new Vector2(50, 150);
    }

    static void EmojiQuest(EmojiQuestPopup popup)
    {
        popup.emojiQuestPanel = Make("Progress", popup.transform);
        popup.levelNumberText = Text("Level", popup.emojiQuestPanel.transform, "Open the chest at level 0");
        popup.animatedChestPanel = Make("Chest", popup.transform).AddComponent<Animator>();
        Gifts(popup.animatedChestPanel.transform, popup.gifts = new List<Image>(), popup.giftsNumber = new List<TextMeshProUGUI>());
        popup.emojiQuestRewards = new List<EmojiQuestPopup.EmojiQuestReward>();
        foreach (var item in new[] { Player.playerItems.drillPowerUp, Player.playerItems.katanaPowerUp, Player.playerItems.bombBooster })
            popup.emojiQuestRewards.Add(new EmojiQuestPopup.EmojiQuestReward { giftsType = item, number = 1 });
        popup.coinRewardRange = new Vector2(100, 200);
    }

    // The three gifts a chest shows: a picture and a count each.
    static void Gifts(Transform chest, List<Image> gifts, List<TextMeshProUGUI> counts)
    {
        for (int i = 0; i < 3; i++)
        {
            gifts.Add(Make("Gift" + i, chest).AddComponent<Image>());
            // Each count text is a child of its gift picture, so gifts[i] and counts[i] pair by
            // index.
            counts.Add(Text("Gift" + i + "Count", gifts[i].transform, ""));
        }
    }

    static void Settings(SettingsPopup popup)
    {
        popup.musicTextBtn = Text("Music", popup.musicButton.transform, "");
        popup.musicTextBtn.gameObject.AddComponent<Localize>();
        popup.soundTextBtn = Text("Sound", popup.soundButton.transform, "");
        popup.soundTextBtn.gameObject.AddComponent<Localize>();
        popup.langTextBtn = Text("Language", popup.langButton.transform, "");
        // Only the language text gets a term here; the music and sound texts get Localize
        // components without one.
        popup.langTextBtn.gameObject.AddComponent<Localize>().SetTerm("Language");
        // Button.image is the Image set as target graphic in Popup, so these are the buttons' own
        // pictures.
        popup.musicImage = popup.musicButton.image;
        popup.soundImage = popup.soundButton.image;
    }

    // The menu's buttons of the star and emoji quests.
    static void QuestButtons(Transform canvas)
    {
        var star = Make("StarQuest", canvas).AddComponent<StarQuestButton>();
        star.imageButton = Button("StarQuestButton", star.transform, "");
        star.progressBarParent = Make("StarBar", star.transform);
        star.starProgress = star.progressBarParent.AddComponent<Image>();
        star.starProgressText = Text("StarCount", star.progressBarParent.transform, "");
        star.starProgressTextShadow = Text("StarCountShadow", star.progressBarParent.transform, "");
        star.openText = Text("StarQuestOpen", star.transform, "Open!");
        // The star quest's "Open!" text starts hidden.
        star.openText.gameObject.SetActive(false);
        var emoji = Make("EmojiQuest", canvas).AddComponent<EmojiQuestButton>();
        emoji.imageButton = Button("EmojiQuestButton", emoji.transform, "");
        emoji.levelText = Text("EmojiQuestLevel", emoji.transform, "");
        // The emoji quest level text is localized through the "EmojiQuestLevel" term.
        emoji.levelText.gameObject.AddComponent<Localize>().SetTerm("EmojiQuestLevel");
        emoji.openText = Text("EmojiQuestOpen", emoji.transform, "Open!");
    }
}
