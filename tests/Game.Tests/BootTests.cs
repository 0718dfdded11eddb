/*
 * Boots the game through the registered scene builders and checks where each kind of player lands.
 * With GameTest's empty persistent folder, Boot goes straight to the Game scene, sends SetLevel
 * with three false flags and sets the first-video setting. A cached player with progress 3 lands
 * on Splash, showing its level, lives and coins. The third test steps frames from Preload and
 * watches the LoadScreen scene overlap the Game scene during the change.
 */
using System.IO;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Job 1, boot, and job 20, the loading screen, through the example's scene builders.
    public class BootTests : GameTest
    {
        public BootTests()
        {
            // GameTest's constructor runs first, so the host is reset before the builders are
            // registered for this test's boot.
            Scenes.Register();
        }

        [Fact]
        public void FirstBootPlaysTheIntroAndStartsLevelOne()
        {
            object level = null;
            // The assertion follows Boot with no frames run, so SetLevel has to arrive inside
            // Boot; registering before Boot is what catches it.
            Notifications.Instance.Register("SetLevel", p => level = p);
            Scenes.Boot();
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { false, false, false }, level);
            Assert.True(PlayerUtility.Settings.FirstVideo);
        }

        [Fact]
        public void ReturningPlayerArrivesOnTheMenu()
        {
            var player = File.ReadAllText(Path.Combine(Host.DataFolder, "JSON/1/player.json"));
            // Only the exact text "progress": 0 is rewritten, so a bundled file spaced differently
            // is written unchanged and the Level 4 check fails; progress 3 is shown as Level 4.
            File.WriteAllText(Path.Combine(Host.PersistentDataPath, "PVPlugin.cache.player-1"), player.Replace("\"progress\": 0", "\"progress\": 3"));
            Scenes.Boot();
            // One second of frames lets the menu's UI events run before the texts are read.
            Host.Run(1f);
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            var texts = Host.Texts();
            Assert.Contains("PlayText: Level 4", texts);
            Assert.Contains("LivesCount: 5", texts);
            Assert.Contains("CoinsCount: 500", texts);
            // The UI events have run: Play asks for the start-level popup.
            object asked = null;
            Notifications.Instance.Register("OpenPopup", p => asked = p);
            Assert.Null(Host.Press("Play"));
            Assert.Equal("StartLevelPopup", ((OpenPopupParameters)asked).PopupName);
        }

        [Fact]
        public void LoadScreenIsUpDuringTheChangeOnly()
        {
            Host.LoadScene("Preload");
            bool seen = false, moved = false;
            // Stops once Game is active and LoadScreen is unloaded, or at 3600 frames. A missing
            // progress bar makes the comparison null, which counts as not moved.
            while (Host.FrameCount < 3600 && (SceneManager.GetActiveScene().name != "Game" || SceneManager.GetSceneByName("LoadScreen").isLoaded))
            {
                Host.Frame();
                seen |= SceneManager.GetSceneByName("LoadScreen").isLoaded && SceneManager.GetSceneByName("Game").isLoaded;
                moved |= Object.FindObjectOfType<SlicedSpriteProgressBar>()?.Progress > 0f;
            }
            Assert.True(seen);
            Assert.True(moved);
            // Checked again because the loop can also end at the frame cap.
            Assert.False(SceneManager.GetSceneByName("LoadScreen").isLoaded);
            Assert.Empty(Object.FindObjectsOfType<SceneTransition>());
        }
    }
}
