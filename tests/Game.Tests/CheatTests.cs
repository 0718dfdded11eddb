// The cheats run on the started backend (the cheat menu that would run them stays off).
using MidaVel.Plugin.Backend;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CheatTests : GameTest
    {
        [Fact]
        public void CoinLivesAndProgressCheatsChangeThePlayer()
        {
            // Adding BackendAdapter and running one frame gives BackendAdapter.Instance a player
            // to return.
            new GameObject("Backend").AddComponent<BackendAdapter>();
            Host.Frame();
            Player player = BackendAdapter.Instance.GetPlayer();
            int coins = player.inventory["coins"];

            new AddCoinsCheat().Execute();
            new GetLivesCheat { parameters = new object[] { 2 } }.Execute();
            new AddToProgressCheat().Execute();

            // The cheats add 20000 coins, set life to the parameter 2 and bring progress to 10.
            Assert.Equal(coins + 20000, player.inventory["coins"]);
            Assert.Equal(2, player.life);
            Assert.Equal(10, player.progress);
        }

        [Fact]
        public void TheWinLevelCheatEndsARunningLevelAsAWin()
        {
            Scenes.Register();
            Scenes.Boot();
            Host.Run(1f);
            Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            new WinLevelCheat().Execute();
            // Three seconds let the won level finish: progress reaches 1, with 3 stars and the
            // rockets overlay popup open.
            Host.Run(3f);

            Player player = BackendAdapter.Instance.GetPlayer();
            Assert.Equal(1, player.progress);
            Assert.Equal(3, player.starsCollected);
            Assert.Contains("GameWonRocketsOverlayPopup", Host.OpenPopups());
        }
    }
}
