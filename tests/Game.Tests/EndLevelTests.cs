/*
 * Drives a started board to its endings through BoardTests' helpers and checks the popups, texts,
 * player counts and scene changes that follow. The constructor registers the scenes and starts the
 * level, so every test begins on a running board. Lose cuts the turns to one and spends it.
 * RunUntil steps frames until a popup or text appears. Winning, continuing, retrying, pausing and
 * muting are each judged by what the host shows and by the backend player.
 */
using System;
using System.Linq;
using GameCore;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Jobs 9-11, the end of a level: won, lost then continued or retried, paused, sound turned off; level 1 without its tutorial.
    public class EndLevelTests : GameTest
    {
        public EndLevelTests()
        {
            Scenes.Register();
            BoardTests.StartLevel();
        }

        /// <summary>
        /// A getter, so each use reads the player the backend holds after the latest frame.
        /// </summary>
        private static Player Player => BackendAdapter.Instance.GetPlayer();

        // Plays until the condition holds (a minute of game time at most), then a frame more for what has just opened to start.
        private static void RunUntil(Func<bool> condition)
        {
            // The 3600-frame cap keeps a condition that never holds from looping forever; the
            // final Assert then reports it.
            for (int i = 0; i < 3600 && !condition(); i++)
            {
                Host.Frame();
            }
            Host.Frame();
            Assert.True(condition());
        }

        // Leaves one turn and plays it: the goal (15 of colour 1) is not met, and the first lose popup opens.
        private static void Lose()
        {
            var game = Object.FindObjectOfType<GameController>();
            // Passes 1 minus the turns left, e.g. with 20 left it passes -19, which leaves one
            // turn.
            game.ContinueGame(1 - game.objectives.GetTurnsLeft());
            int cell = BoardTests.FindCell(true);
            // The cell index is on a 9-wide board: column is cell % 9 and row is cell / 9, so 20
            // gives (2, 2).
            BoardTests.Tap(cell % 9, cell / 9);
            RunUntil(() => Host.OpenPopups().Contains("EndLevelLose1Popup"));
        }

        [Fact]
        public void AWonLevelEndsWithItsPopupAddsProgressAndCoinsThenGoesToTheMenu()
        {
            EndGameData data = null;
            Notifications.Instance.Register("Request Game End", p => data = (EndGameData)p);
            // Rows 1 and 2 in colour 1 across 9 columns make 18 such tiles, more than the goal of
            // 15, so one tap at (0, 1) can meet it.
            for (int x = 0; x < 9; x++)
            {
                BoardTests.Paint(x, 1, 1);
                BoardTests.Paint(x, 2, 1);
            }
            BoardTests.Tap(0, 1);
            RunUntil(() => Host.OpenPopups().Contains("EndLevelPopup"));
            Assert.Equal(1, Player.progress);
            // Expected coins are 500 + 60 + 2 per special piece, read from the EndGameData
            // captured at the end request; 3 special pieces give 566.
            RunUntil(() => Host.Texts().Contains("CoinsCount: " + (500 + 60 + 2 * data.specialPiecesCreated)));
            Assert.Null(Host.Press("continueButton"));
            RunUntil(() => SceneManager.GetActiveScene().name == "Splash" && Host.Texts().Contains("PlayText: Level 2"));
        }

        [Fact]
        public void ALostLevelContinuesWithFiveTurnsBoughtWithCoins()
        {
            Lose();
            // Buying the continue gives five turns and takes 100 coins, leaving 400 of 500.
            Assert.Null(Host.Press("tryAgainButton"));
            Host.Frame();
            Assert.Empty(Host.OpenPopups());
            Assert.Contains("Turns: 5", Host.Texts());
            Assert.Equal(400, Player.inventory["coins"]);
        }

        [Fact]
        public void AFourthContinueCostsTheThreeHundredShown()
        {
            var coins = Inventory.GetEmptyInventory();
            coins.UpdateInventoryItem("coins", 400);
            // Dispatches a 400-coin inventory change before four losses; ending on 0 coins means
            // the four continues spend all the coins held.
            Notifications.Instance.DispatchGameEvent(new InventoryChangeEvent { inventoryChange = coins });
            for (int i = 0; i < 4; i++)
            {
                Lose();
                Assert.Null(Host.Press("tryAgainButton"));
                Host.Frame();
            }
            Assert.Empty(Host.OpenPopups());
            Assert.Equal(0, Player.inventory["coins"]);
        }

        [Fact]
        public void ARefusedContinueOffersARetryThatStartsTheLevelAgainForALife()
        {
            Lose();
            // Closing the first lose popup refuses the continue, which leaves EndLevelLose2Popup
            // as the only popup.
            Assert.Null(Host.Press("closeButton"));
            Host.Frame();
            Assert.Equal(new[] { "EndLevelLose2Popup" }, Host.OpenPopups());
            Assert.Null(Host.Press("playButton"));
            // The retry reloads the level, so the wait covers both the fresh 20 turns and
            // LoadScreen being unloaded; the retry leaves 3 lives.
            RunUntil(() => Host.Texts().Contains("Turns: 20") && !SceneManager.GetSceneByName("LoadScreen").isLoaded);
            Assert.Equal(3, Player.life);
        }

        [Fact]
        public void PauseBlocksATapAndResumeLetsItThrough()
        {
            int cell = BoardTests.FindCell(true);
            Assert.Null(Host.Press("Pause"));
            // Tap returns false while the pause popup blocks input.
            Assert.False(BoardTests.Tap(cell % 9, cell / 9));
            // The quit warning covers the board, though hiding the pause popup turns input back on.
            Assert.Null(Host.Press("quitButton"));
            Host.Frame();
            Assert.False(BoardTests.Tap(cell % 9, cell / 9));
            Assert.Null(Host.Press("closeButton"));
            Assert.Null(Host.Press("Pause"));
            Assert.Null(Host.Press("resumeButton"));
            // Closing the warning, pausing again and resuming is the path that lets the tap
            // through.
            Assert.True(BoardTests.Tap(cell % 9, cell / 9));
        }

        [Fact]
        public void ASoundToggleStaysFlipped()
        {
            Assert.Null(Host.Press("Pause"));
            Host.Frame();
            Assert.Null(Host.Press("muteSoundButton"));
            Assert.Null(Host.Press("resumeButton"));
            Assert.Null(Host.Press("Pause"));
            // The toggle is checked three ways: player.sound is false, the SoundOn image is
            // hidden, and PlaySound no longer records ButtonClick as LastSound.
            Assert.False(Player.sound);
            Assert.False(Object.FindObjectsOfType<Image>().First(i => i.name == "SoundOn").enabled);
            SoundManager.Instance.PlaySound("ButtonClick");
            Assert.NotEqual("ButtonClick", SoundManager.Instance.LastSound);
        }
    }
}
