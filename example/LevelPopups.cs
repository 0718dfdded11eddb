// The level's popup prefabs (Resources "Popups/<name>"): pause and quit, the end-game rockets' overlay, the win popup and the two lose popups.
using GameCore.Views;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Registers the builder of every popup a level opens.
    static void RegisterLevelPopups()
    {
        Popup<PausePopup>(Pause, "closeButton", "resumeButton", "quitButton", "muteSoundButton", "muteMusicButton");
        Popup<QuitLevelWarning>(p => Text("Header", p.transform, "Quit the level?"), "quitButton", "closeButton");
        Popup<GameWonRocketsOverlayPopup>(null, "skipButton");
        Popup<EndLevelPopup>(EndLevel, "continueButton", "closeButton");
        Popup<EndLevelLose1Popup>(p =>
        {
            Set(p, "costText", Text("Cost", p.transform, ""));
            Widget<LivesWidget>("Lives", p.transform);
            Widget<CoinWidget>("Coins", p.transform);
        }, "tryAgainButton", "closeButton");
        Popup<EndLevelLose2Popup>(p =>
        {
            p.boosterButtons = BoosterToggles(p.transform);
            Set(p, "specialPiecesBonus", Text("Bonus", p.transform, ""));
        }, "playButton", "closeButton");
    }

    // The music and sound buttons each show an on and an off picture.
    static void Pause(PausePopup popup)
    {
        foreach (var name in new[] { "Music", "Sound" })
            Set(popup, name + "BGOnOff", new[] { Make(name + "On", popup.transform).AddComponent<Image>(), Make(name + "Off", popup.transform).AddComponent<Image>() });
    }

    // The level won: three stars, up to three goals with their picture and check mark, the coins for the level, the
    // special pieces and in all (counted up by a text animation, then into the coins). It animates in, as its count
    // starts once shown.
    static void EndLevel(EndLevelPopup popup)
    {
        popup.animateIn = popup.animateOut = true;
        popup.gameObject.AddComponent<Animation>();
        popup.title = Text("Title", popup.transform, "Level {0} complete!");
        popup.cache = ScriptableObject.CreateInstance<GamePieceCache>();
        popup.cache.Lookup = ScriptableObject.CreateInstance<LookupTable>();
        popup.cache.Lookup.categories = new LookUpCategory[0];
        popup.starsActiveAnim = new Animator[3];
        popup.objectives = new GameObject[3];
        popup.objectiveImages = new Image[3];
        popup.checkBoxes = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            popup.starsActiveAnim[i] = Text("Star" + i, popup.transform, "star").gameObject.AddComponent<Animator>();
            popup.objectives[i] = Make("Objective" + i, popup.transform);
            popup.objectiveImages[i] = popup.objectives[i].AddComponent<Image>();
            popup.checkBoxes[i] = Make("Objective" + i + "Done", popup.objectives[i].transform).AddComponent<Image>();
        }
        Set(popup, "levelBonusCoins", Text("LevelBonus", popup.transform, ""));
        Set(popup, "specialPiecesCoins", Text("SpecialPiecesBonus", popup.transform, ""));
        var total = Text("TotalCoins", popup.transform, "");
        total.gameObject.AddComponent<Animator>();
        Set(popup, "totalCoins", total);
        Set(popup, "totalBonusTextAnimation", total.gameObject.AddComponent<TextAnimation>());
        Widget<CoinWidget>("Coins", popup.transform);
        var coin = Make("CoinReward", popup.transform);
        coin.SetActive(false);
        Set(popup, "coinRewardPrefab", coin.AddComponent<Animatable>().gameObject);
    }
}
