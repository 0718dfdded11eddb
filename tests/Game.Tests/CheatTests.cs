// The cheats run on the started backend (the cheat menu that would run them stays off), and the other-games buttons.
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CheatTests : GameTest
    {
        [Fact]
        public void CoinLivesAndProgressCheatsChangeThePlayer()
        {
            new GameObject("Backend").AddComponent<BackendAdapter>();
            Host.Frame();
            Player player = BackendAdapter.Instance.GetPlayer();
            int coins = player.inventory["coins"];

            new AddCoinsCheat().Execute();
            new GetLivesCheat { parameters = new object[] { 2 } }.Execute();
            new AddToProgressCheat().Execute();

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
            Host.Run(3f);

            Player player = BackendAdapter.Instance.GetPlayer();
            Assert.Equal(1, player.progress);
            Assert.Equal(3, player.starsCollected);
            Assert.Contains("GameWonRocketsOverlayPopup", Host.OpenPopups());
        }

        [Fact]
        public void AnOtherGamesButtonOpensItsLink()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            var games = new List<OpenOtherGames.OtherGamesList>();
            foreach (var name in new[] { "Store", "Tracked" })
            {
                var button = new GameObject(name);
                button.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
                button.transform.SetParent(canvas.transform, false);
                button.AddComponent<Image>();
                games.Add(new OpenOtherGames.OtherGamesList { AndroidID = "com.example.other", useAdjustLink = name == "Tracked",
                    adjustLink = "https://example.com/track", gameButton = button.AddComponent<Button>() });
            }
            canvas.AddComponent<OpenOtherGames>().otherGamesLists = games;
            Host.Frame();

            Assert.Null(Host.Press("Store"));
            Assert.Null(Host.Press("Tracked"));
            Assert.Equal(new[] { "market://details?id=com.example.other", "https://example.com/track" }, Host.OpenedUrls);
        }
    }
}
