/*
 * Checks the tutorials end to end through a test host: each test starts a scene, advances
 * simulated time with Host.Run or Host.Frame, then inspects visible texts, buttons and saved
 * state. xUnit builds a new instance per test, so scenes are registered before each one.
 * Completing a tutorial is recorded, as an index on the player or a stored flag.
 */
using System.Linq;
using GameCore.Tutorial;
using MidaVel.Plugin.Backend;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 18, level 1's tutorial, and job 19, the menu's flow tutorial, through the example's scene builders.
    public class TutorialTests : GameTest
    {
        public TutorialTests()
        {
            Scenes.Register();
        }

        [Fact]
        public void FirstLevelTutorialTeachesATapAndCompletes()
        {
            BoardTests.StartLevel(tutorial: true);
            Host.Run(0.5f);
            Assert.Contains("TutorialTextBoxLabel: Tap a group of matching pieces to blast them!", Host.Texts());
            // While the tutorial runs, the tap at (0, 9) is refused and the one at (4, 9) is
            // accepted.
            Assert.False(BoardTests.Tap(0, 9));
            Assert.True(BoardTests.Tap(4, 9));
            Assert.Contains("TutorialContinue", Host.Buttons());
            Assert.DoesNotContain(Host.Texts(), t => t.StartsWith("TutorialTextBox"));
            Assert.Null(Host.Press("TutorialContinue"));
            // One frame passes before checking that every Tutorial text is gone.
            Host.Frame();
            Assert.DoesNotContain(Host.Texts(), t => t.StartsWith("Tutorial"));
            Assert.Equal(new[] { 0 }, BackendAdapter.Instance.GetPlayer().tutorialIdxPlayed);
        }

        [Fact]
        public void APlayedTutorialIsNotShownAgain()
        {
            BoardTests.StartLevel();
            Host.Run(0.5f);
            // Started without the tutorial argument, the level leaves the runner idle.
            Assert.False(Object.FindObjectOfType<TutorialRunner>().isRunning);
            Assert.DoesNotContain(Host.Texts(), t => t.StartsWith("Tutorial"));
        }

        [Fact]
        public void MenuTutorialCirclesPlayUntilPressedAndIsRecorded()
        {
            BoardTests.SavePlayer(1);
            Scenes.Boot();
            Host.Run(2f);
            var hole = (RectTransform)Object.FindObjectOfType<TutorialFaderCircle>().transform.GetChild(0);
            // The circle's first child is the hole, 600 by 600 while the hint shows.
            Assert.Equal(new Vector2(600f, 600f), hole.sizeDelta);
            Assert.Contains("TutorialHintText: Tap Play to start a level", Host.Texts());
            Assert.False(PVStorage.GetBool("Menu Tutorial Completed"));
            Assert.Null(Host.Press("Play"));
            Host.Run(1f);
            Assert.False(hole.gameObject.activeInHierarchy);
            Assert.True(PVStorage.GetBool("Menu Tutorial Completed"));

            // Reloading Splash shows that the stored flag keeps the hint and circle from
            // returning.
            LoadManager.Instance.LoadScene("Splash");
            Host.Run(3f);
            Assert.Contains("Play", Host.Buttons());
            Assert.DoesNotContain(Host.Texts(), t => t.StartsWith("TutorialHintText"));
            Assert.Null(Object.FindObjectOfType<TutorialFaderCircle>());
        }
    }
}
