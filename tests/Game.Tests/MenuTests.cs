/*
 * Boots a returning player from an edited copy of the bundled player JSON and checks the menu's
 * popups. These cover starting a level with a booster, buying boosters and lives, the daily spin,
 * the star and emoji chests, settings, the chapter popup and the other-games button. Menu writes
 * the cache file, boots and runs a second. Press clicks a button and runs frames, and Text reads
 * one named text. Assertions use the Player returned by Menu, and they see the changes each press
 * makes.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using StandIn;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Jobs 3, 7 (buying), 12 to 17: the menu's popups, through the example's scene and popup builders.
    public class MenuTests : GameTest
    {
        public MenuTests()
        {
            Scenes.Register();
        }

        // Boots a returning player whose saved copy is the bundled player with those members changed, and runs until the
        // menu's UI events have run.
        static Player Menu(params (string key, object value)[] changes)
        {
            var player = File.ReadAllText(Path.Combine(Host.DataFolder, "JSON/1/player.json"));
            foreach (var (key, value) in changes)
                player = Regex.Replace(player, "\"" + key + "\": [^,\n]+", "\"" + key + "\": " + value);
            // Same cache file name that BootTests seeds, so Boot loads this player and not the
            // bundled one.
            File.WriteAllText(Path.Combine(Host.PersistentDataPath, "PVPlugin.cache.player-1"), player);
            Scenes.Boot();
            Host.Run(1f);
            return BackendAdapter.Instance.GetPlayer();
        }

        static void Press(string button, float seconds = 1f)
        {
            Assert.Null(Host.Press(button));
            Host.Run(seconds);
        }

        static string Text(string name)
        {
            // Texts read "Name: value"; this returns the part after "Name: ", null when none
            // matches, and throws if two texts share the name.
            return Host.Texts().Where(t => t.StartsWith(name + ": ")).Select(t => t.Substring(name.Length + 2)).SingleOrDefault();
        }

        [Fact]
        public void PlayStartsTheLevelWithTheChosenBooster()
        {
            var player = Menu(("progress", 4), ("BoosterBomb", 1));
            object level = null;
            Notifications.Instance.Register("SetLevel", p => level = p);
            Press("Play");
            // Progress 4 shows as Level 5 in the popup header.
            Assert.Equal("Level 5", Text("Header"));
            Press("BoosterBomb");
            Assert.Equal("chosen", Text("BoosterBombChosen"));
            Press("playButton", 3f);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // With the bomb chosen the first SetLevel flag is true, the board then holds three '*'
            // cells, and the bomb count falls from 1 to 0.
            Assert.Equal(new[] { true, false, false }, level);
            Assert.Equal(3, string.Concat(Scenes.Board()).Count(c => c == '*'));
            Assert.Equal(0, player.inventory["BoosterBomb"]);
        }

        [Fact]
        public void ABoosterIsBoughtForCoinsAndRefusedWithoutThem()
        {
            var player = Menu(("progress", 4), ("coins", 250), ("BoosterArrow", 1));
            Press("Play");
            Press("BoosterArrow");
            Assert.Equal("chosen", Text("BoosterArrowChosen"));
            Press("BoosterBomb");
            Assert.Equal(new[] { "StartLevelPopup", "BuyBoosterPopup" }, Host.OpenPopups());
            // With 250 coins the buy popup shows a cost of 200; buying leaves 50 coins and 3
            // bombs, and un-chooses the arrow while its count stays 1.
            Assert.Equal("200", Text("Cost"));
            Press("buyButton");
            Assert.Equal(3, player.inventory["BoosterBomb"]);
            Assert.Equal(50, player.inventory["coins"]);
            Assert.Equal("3", Text("BoosterBombText"));
            Assert.Null(Text("BoosterArrowChosen"));
            Assert.Equal("1", Text("BoosterArrowText"));
            Press("BoosterAcorn");
            Assert.Equal("Not enough coins", Text("CantAfford"));
            Press("buyButton");
            // The acorn can't be afforded with 50 coins: buyButton closes the buy popup and
            // changes neither count.
            Assert.Equal(new[] { "StartLevelPopup" }, Host.OpenPopups());
            Assert.Equal(0, player.inventory["BoosterAcorn"]);
            Assert.Equal(50, player.inventory["coins"]);
        }

        [Fact]
        public void WithoutLivesTheShopOpensAndRefillsForCoinsOnly()
        {
            // lifeTimer is set 60 seconds in the past, so NextLife must read 28 or 29 minutes.
            var player = Menu(("progress", 4), ("life", 0), ("lifeTimer", BaseEvent.GetTime - 60), ("coins", 200));
            Press("Play");
            Assert.Equal(new[] { "LivesShopPopup" }, Host.OpenPopups());
            Assert.Matches("^2[89]:[0-5][0-9]$", Text("NextLife"));
            Press("refillButton");
            Assert.Empty(Host.OpenPopups());
            Assert.Equal(0, player.life);
            // Refilling with 200 coins closes the shop but changes neither lives nor coins.
            Assert.Equal(200, player.inventory["coins"]);
            new AddCoinsCheat().Execute();
            Press("LivesShop");
            Press("refillButton");
            Assert.Equal(5, player.life);
            // The cheat raises coins to 20200; refilling brings lives to 5 and leaves 19900, a
            // cost of 300.
            Assert.Equal(19900, player.inventory["coins"]);
            Assert.Equal("5", Text("LivesCount"));
        }

        [Fact]
        public void TheDailySpinGivesWhatItLandsOnAndStartsTheTimer()
        {
            var player = Menu(("progress", 4));
            // Summing every inventory count lets any reward kind show up as a rise of
            // won.rewardNumber.
            int before = player.inventory.contents.Values.Sum();
            GameCore.SpinTheWheel.SpinReward won = null;
            Notifications.Instance.Register("Daily Spin Reward", p => won = (GameCore.SpinTheWheel.SpinReward)p);
            Press("Bonus");
            Press("spinButton", 10f);
            Assert.Equal(before + won.rewardNumber, player.inventory.contents.Values.Sum());
            Press("claimButton");
            Assert.Empty(Host.OpenPopups());
            Assert.Contains("Bonus (off)", Host.Buttons());
            // Just after claiming, the bonus button is off and its timer reads 23:59 and some
            // seconds.
            Assert.Matches("^23:59:[0-5][0-9]$", Text("BonusTimerText"));
        }

        [Fact]
        public void TheWheelGivesTheSliceItStopsOverWhenTurnedByAnOffset()
        {
            Menu(("progress", 4));
            Press("Bonus");
            var wheel = UnityEngine.Object.FindObjectOfType<DailySpinController>();
            wheel.rewardsOffset = 180f;
            float angle = -1f;
            GameCore.SpinTheWheel.SpinReward won = null;
            // The angle is read inside the reward listener, at the moment the reward is announced.
            Notifications.Instance.Register("Daily Spin Reward", p => { won = (GameCore.SpinTheWheel.SpinReward)p; angle = wheel.transform.GetChild(0).eulerAngles.z; });
            Press("spinButton", 10f);
            Assert.InRange(angle, 0f, 179f);
            // The slice index is the stop angle plus the 180 offset, divided by 45; e.g. 100 gives
            // 280 / 45 = 6.2, slice 6, and the 0 to 179 range keeps it within slices 4 to 7.
            Assert.Same(wheel.rewards[(int)((angle + 180f) / 45f)].reward, won);
        }

        [Fact]
        public void TheStarChestGivesTwoDifferentRewardsWhenBothRollsAreLives()
        {
            var player = Menu(("progress", 4), ("starsCollected", 21), ("BoosterBomb", 0), ("BoosterArrow", 0), ("BoosterAcorn", 0));
            // Seeding UnityEngine.Random with 4 fixes the chest's rolls, so the result is
            // repeatable: two booster units in all, and Gift0Count shows x2.
            UnityEngine.Random.InitState(4);
            Press("StarQuestButton");
            Assert.Equal(2, player.inventory["BoosterBomb"] + player.inventory["BoosterArrow"] + player.inventory["BoosterAcorn"]);
            Assert.Equal("x2", Text("Gift0Count"));
        }

        [Fact]
        public void TheStarQuestPopupClosesAgainAfterTheChestWasClaimed()
        {
            Menu(("progress", 4), ("starsCollected", 21));
            Press("StarQuestButton");
            Press("openChestButton", 4f);
            Press("claimChestButton");
            Press("StarQuestButton");
            Assert.Equal(new[] { "StarQuestPopup" }, Host.OpenPopups());
            Press("closeAllButton");
            Assert.Empty(Host.OpenPopups());
        }

        [Fact]
        public void TheStarChestOpensOnceEnoughStarsAreCollected()
        {
            var player = Menu(("progress", 4), ("starsCollected", 21));
            // 21 stars unlock the chest; opening it spends 20, leaving 1, adds to the inventory
            // and locks it again, so StarCount then reads 1/20.
            Assert.True(player.starQuestChestUnlocked);
            int before = player.inventory.contents.Values.Sum();
            Press("StarQuestButton");
            Assert.True(player.inventory.contents.Values.Sum() > before);
            Assert.False(player.starQuestChestUnlocked);
            // Four seconds let the chest animation finish before the claim button is pressed.
            Assert.Equal(1, player.starsCollected);
            Press("openChestButton", 4f);
            Press("claimChestButton");
            Assert.Empty(Host.OpenPopups());
            Assert.Equal("1/20", Text("StarCount"));
        }

        [Fact]
        public void TheEmojiChestOpensAtItsLevel()
        {
            var player = Menu(("progress", 4));
            int coins = player.inventory["coins"];
            Press("EmojiQuestButton");
            // At progress 4 the emoji chest gives at least 100 coins and moves the next chest to
            // level 10.
            Assert.True(player.inventory["coins"] >= coins + 100);
            Assert.Equal(10, player.emojiQuestAvailableLvl);
            Press("openChestButton", 5f);
            Press("claimChestButton");
            Assert.Empty(Host.OpenPopups());
            Assert.Equal("Chest at level 10", Text("EmojiQuestLevel"));
        }

        [Fact]
        public void SettingsToggleTheMusic()
        {
            var player = Menu(("progress", 2));
            Press("Settings");
            Assert.Equal("Music: On", Text("Music"));
            Press("musicButton");
            Assert.False(player.music);
            // Turning music off clears SoundManager.Music to null; turning it back on plays
            // MenuMusic.
            Assert.Null(SoundManager.Instance.Music);
            Assert.Equal("Music: Off", Text("Music"));
            Press("musicButton");
            Assert.True(player.music);
            Assert.Equal("MenuMusic", SoundManager.Instance.Music);
        }

        [Fact]
        public void SettingsShownAgainToggleTheMusicOncePerTap()
        {
            var player = Menu(("progress", 2));
            Press("Settings");
            Press("closeButton");
            Press("Settings");
            int toggles = 0;
            Notifications.Instance.Register("ToggleMusic", p => toggles++);
            Press("musicButton");
            // Settings has been shown twice; exactly one ToggleMusic per tap shows that each
            // showing does not add another handler.
            Assert.Equal(1, toggles);
            Assert.False(player.music);
        }

        [Fact]
        public void AfterAChapterItsPopupShowsAndComingSoonReplacesPlay()
        {
            Menu(("progress", 5));
            // Progress 5 opens ChapterUnlockedPopup at boot; once it is closed, ComingSoon takes
            // the place of Play.
            Assert.Equal(new[] { "ChapterUnlockedPopup" }, Host.OpenPopups());
            Press("closeBtn");
            Assert.Empty(Host.OpenPopups());
            Assert.Contains("ComingSoon", Host.Buttons());
            Assert.DoesNotContain("Play", Host.Buttons());
        }

        [Fact]
        public void TheOtherGamesButtonOpensItsLink()
        {
            Menu(("progress", 3));
            Press("OtherGame");
            // Host.OpenedUrls records each link a button opened; this press must open exactly one.
            Assert.Equal(new[] { "market://details?id=com.example.othergame" }, Host.OpenedUrls);
        }
    }
}
