/*
 * Drives the main menu: it fits a panel to the device safe area, fills the lives, coins and level
 * widgets from the backend player, and runs the queued UI events before enabling the play button.
 * Work starts in Start, which registers GetUpdatedBackendData to run once the application has
 * loaded; that in turn starts ExecuteUIEvents, which plays each event in order and only then wires
 * the button and the star reward animation. Notification handlers registered in OnEnable react to
 * player updates, chapter changes, load requests and the end of available levels. A load request
 * stores the booster flags in a field so the level scene can receive them after it loads.
 */
using MidaVel.Plugin.Backend;
using System.Linq;
using MidaVel.PVLogic;
using MidaVel.Plugin;
using GameCore.Views.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

using BBG.Common;
using MidaVel.Analytics;
using MidaVel.Analytics.Events;
using MidaVel.PopupMediator;
using TMPro;

namespace GameCore
{
    public class MainMenuController : MonoBehaviour
    {

        /// <summary>
        /// Exposed in the Inspector; the click listener is attached only once the UI events have
        /// run and is cleared in OnDisable.
        /// </summary>
        [SerializeField]
        public Button gameButton;
        [SerializeField]
        private BackgroundHelper background;

        private GameData gameData;

        /// <summary>
        /// Booster flags from the last load request, kept until the Game scene finishes loading and
        /// they are sent on with "SetLevel".
        /// </summary>
        private bool[] boostersUsed;

        /// <summary>
        /// Played one by one by ExecuteUIEvents, each only once no popup is open.
        /// </summary>
        public UIEvent[] events;

        public GameObject comingSoonBtn;

        /// <summary>
        /// Three star slots: a single star uses the middle one (index 1), two stars use the outer
        /// ones (0 and 2), three use all of them.
        /// </summary>
        public List<RectTransform> starImages;
        public Animator starAnimator;

        public RectTransform starQuestTarget;

        public MovingAnimation movingAnimation;

        public RectTransform safeArea;

        private Rect lastSafeArea;

        private void OnEnable()
        {
            // Each handler registered here is unregistered in OnDisable under the same key, so a
            // disabled menu receives no notifications.
            Notifications.Instance.Register("PlayerDataUpdated", UpdatePlayer);
            Notifications.Instance.Register("chapter set", ChapterSet);
            Notifications.Instance.Register("Request load game", LoadLevel);
            Notifications.Instance.Register("No More Level", ShowComingSoon);
        }
        private void OnDisable()
        {
            Notifications.Instance.Unregister("PlayerDataUpdated", UpdatePlayer);
            Notifications.Instance.Unregister("chapter set", ChapterSet);
            Notifications.Instance.Unregister("Request load game", LoadLevel);
            Notifications.Instance.Unregister("No More Level", ShowComingSoon);
            // Clears the play button listener added by ExecuteUIEvents, so re-enabling and
            // re-running the events does not stack listeners.
            gameButton.onClick.RemoveAllListeners();
        }

        void ShowComingSoon(object payload)
        {
            comingSoonBtn.SetActive(true);
            gameButton.gameObject.SetActive(false);
        }

        void WinStarAnimation()
        {
            // Stars won in the last level; only a positive count triggers the animation.
            int newStars = BackendAdapter.Instance.GetPlayer().newStars;
            if (newStars > 0)
            {
               Notifications.Instance.Dispatch("Update Star After Level", null);
                List<Transform> stars = new List<Transform>();
               starAnimator.SetInteger("Count", newStars);
               switch (newStars)
               {
                   case 1:
                       stars.Add(starImages[1]);
                       stars[0].gameObject.SetActive(true);
                       stars[0].position = starImages[1].position;
                       break;
                   case 2:
                       stars.Add(starImages[0]);
                       stars[0].gameObject.SetActive(true);
                       stars[0].position = starImages[0].position;
                       stars.Add(starImages[2]);
                       stars[1].gameObject.SetActive(true);
                       stars[1].position = starImages[2].position;
                       break;
                   case 3:
                       for (int i = 0; i < newStars; i++)
                       {
                           stars.Add(starImages[i]);
                           stars[i].gameObject.SetActive(true);
                           stars[i].position = starImages[i].position;
                       }

                       break;
               }

               // The chosen stars fly from the play button to the star quest target, with the
               // animator and notification key passed on to the same moving animation.
               movingAnimation.SetupObjects(stars, gameButton.transform, starQuestTarget, true);
               movingAnimation.SetupAnimator(starAnimator);
               movingAnimation.SetupNotification("Update Star After Level");
               StartCoroutine(movingAnimation.StartAnimation());

            }
        }


        void Start()
        {
            MainApplication.OnApplicationLoaded(GetUpdatedBackendData);
            
            // Converts the safe area from pixels to 0..1 anchors; for a 1080x2340 screen with a
            // safe area at (0,100) of size 1080x2140, min becomes (0, 0.043) and max (1, 0.957).
            lastSafeArea = Screen.safeArea;
            Vector2 min = Screen.safeArea.position;
            Vector2 max = Screen.safeArea.position + Screen.safeArea.size;

            min.x /= Screen.width;
            min.y /= Screen.height;

            max.x /= Screen.width;
            max.y /= Screen.height;

            safeArea.anchorMin = min;
            safeArea.anchorMax = max;
        }
        void GetUpdatedBackendData()
        {
            // Started first so the UI event queue begins waiting while the widgets and button text
            // below are filled in.
            StartCoroutine(ExecuteUIEvents());

            var player = BackendAdapter.Instance.GetPlayer();
            // Widgets receive a getter rather than a value, so they read the player's life and
            // coins when they display them.
            Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget
            {
                getCount = () => player.life,
                animateCount = false
            });
            Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget
            {
                getCount = () => player.inventory["coins"],
                animateCount = false
            });

            var textGameButton = gameButton.GetComponentInChildren<TextMeshProUGUI>();
            // Fills a placeholder in the button's existing text with the next level number;
            // progress 4 gives "5". After this the placeholder is gone, and later refreshes in
            // UpdatePlayer overwrite the text whole.
            textGameButton.text = string.Format(textGameButton.text, (player.progress + 1).ToString());

            SoundManager.Instance.PlayMusic("MenuMusic");
        }
        IEnumerator ExecuteUIEvents()
        {
            // Blocks the event queue until the active scene is named "Splash".
            yield return new WaitUntil(()=>SceneManager.GetActiveScene().name == "Splash");
            foreach (var uiEvent in events)
            {
                // Polls once per frame so that no UI event starts while any popup is still open.
                while (PopupMediator.Instance.ActivePopups.Any())
                {
                    yield return null;
                }
                yield return uiEvent.Execute();
            }

            // Attached only after every event has finished, so the player cannot start a level
            // while the queue is still running.
            gameButton.onClick.AddListener(GetLevelStart);
            WinStarAnimation();
        }

        void ChapterSet(object payload)
        {
            // Any payload that is not GameData is ignored.
            if (payload is GameData)
            {
                gameData = payload as GameData;
                background.Set(gameData.MainBackground);
                NewChapterUIEvent.NewChapterObject newChapter = new NewChapterUIEvent.NewChapterObject()
                {
                    newChapter = gameData.didChangeChapter,
                    image = gameData.PopupImage,
                };
                Notifications.Instance.Dispatch("Has Changed Chapter", newChapter);
            }
        }
        void GetLevelStart()
        {
            Player player = BackendAdapter.Instance.GetPlayer();
            Inventory inventory = new Inventory(player.inventory);
            SoundManager.Instance.PlaySound("ButtonClick");
            // With no lives left, the lives shop opens instead of the level start popup.
            if (player.life <= 0)
            {
                PopupUtility.OpenPopup(
                    "LivesShopPopup",
                    null);
            }
            else
            {
                PopupUtility.OpenPopup(
                    "StartLevelPopup",
                    new StartLevelVO
                    {
                        levelId = player.progress
                    }
                );
            }
        }

        public void LoadLevel(object payload)
        {
            // Becomes null when the payload is not a bool array; it is still forwarded unchanged
            // after the scene loads.
            boostersUsed = payload as bool[];
            StartCoroutine(LoadLevelCo());
        }
        IEnumerator LoadLevelCo(float delay = 0.2f)
        {
            SoundManager.Instance.StopMusic("MenuMusic", 1f);

            // The music is given a one-second fade while the scene load waits only for the delay,
            // 0.2 seconds by default.
            yield return new WaitForSeconds(delay);
            LoadManager.Instance.LoadScene("Game", () =>
            {
                Notifications.Instance.Dispatch("SetLevel", boostersUsed);
            });
        }

        private void UpdatePlayer(object payload)
        {
            var player = BackendAdapter.Instance.GetPlayer();

            TextMeshProUGUI textGameButton = gameButton.GetComponentInChildren<TextMeshProUGUI>();
            // Rewrites the whole label as "Level N", where N is progress plus one.
            string newTextGameButton = "Level " + (player.progress + 1);
            textGameButton.text = newTextGameButton;

            Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget
            {
                getCount = () => player.life,
                animateCount = false
            });
            Notifications.Instance.Dispatch("Updated widget counts", new CoinWidget
            {
                getCount = () => player.inventory["coins"],
                animateCount = false
            });
        }
    }
}
