/*
 * Runs a level's life cycle around GameController through Notifications. SetLevel loads the level
 * and starts the game; Request Game End decides win or loss and plays the matching sequence;
 * continue, reload and quit requests change the MetaGameState or leave the scene. Notification
 * handlers set flags in the meta state, and the end coroutines wait on those flags. ChapterSet has
 * to arrive before SetLevel, because InitGame reads the level container that ChapterSet stores.
 */
using System.Collections;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace GameCore
{
    /// <summary>
    /// Per-level session state. Because it is a struct held in a field, it is changed in place
    /// through meta.x; a copy would not see later changes.
    /// </summary>
    public struct MetaGameState
    {
        public int stars;
        public int levelId;
        public uint vpEarned;

        public bool requestedContinue;
        public bool requestRestart;
        public int requestedTurns;

        public int movesUsed;
        public float timeSpent;

        public int score;

        public Level level;
        public float startAt;
        public bool hasShownAnimation;
        public bool hasFiredRockets;
        public bool hasShownWinScreen;

        public Tutorial.TutorialData tutorial;

        /// <summary>
        /// Starts every field fresh. startAt uses real time since startup, which ignores
        /// Time.timeScale.
        /// </summary>
        public MetaGameState(int levelId)
        {
            requestedTurns = 0;
            stars = 0;
            this.levelId = levelId;
            vpEarned = 0;
            requestedContinue = false;
            requestRestart = false;
            timeSpent = 0;
            movesUsed = 0;
            score = 0;
            level = null;
            tutorial = null;
            startAt = Time.realtimeSinceStartup;
            hasShownAnimation = false;
            hasFiredRockets = false;
            hasShownWinScreen = false;
        }
    }

    public partial class GameStateController : MonoBehaviour
    {
        /// <summary>
        /// Counts paid continues, starting at 1. The first two are priced at 100 times this count
        /// and later ones at a flat 300, so the prices run 100, 200, 300, 300 and so on.
        /// EnableShowEndGame also passes this count to the lose popup as its cost value.
        /// </summary>
        private int extraMoveUsed = 1;
        private bool canUseExtraMove = true;

        [SerializeField] private GameController game;
        private LevelContainer levels;
        private MetaGameState meta;

        private ScoreData scoreData;

        private EndGameData lastEndGameData;

        /// <summary>
        /// Each Register here has a matching Unregister in OnDisable with the same method group.
        /// </summary>
        private void OnEnable()
        {
            Notifications.Instance.Register("ClosedPopup", OnPopupClosed);

            Notifications.Instance.Register("SetLevel", InitGame);
            Notifications.Instance.Register("Request Continue Game", RequestContinue);
            Notifications.Instance.Register("Request Game End", GameOver);
            Notifications.Instance.Register("Game quit", QuitGame);

            Notifications.Instance.Register("chapter set", ChapterSet);

            Notifications.Instance.Register("Show Logo Animation Done", OnShownLogoAnimation);
            Notifications.Instance.Register("Show Rocket", OnRocketsShown);
            Notifications.Instance.Register("Skipped Rocket", OnRocketsShown);
            Notifications.Instance.Register("Show Win Screen Done", OnWinScreenShown);
            Notifications.Instance.Register("Request Reload Game", RequestReload);
            Notifications.Instance.Register("Request Leave ExtraMove", RequestLeaveExtraMove);
            Notifications.Instance.Register("VisualEventsDone", VisualEventsDone);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("ClosedPopup", OnPopupClosed);

            Notifications.Instance.Unregister("SetLevel", InitGame);
            Notifications.Instance.Unregister("Request Continue Game", RequestContinue);
            Notifications.Instance.Unregister("Request Game End", GameOver);
            Notifications.Instance.Unregister("Game quit", QuitGame);

            Notifications.Instance.Unregister("chapter set", ChapterSet);

            Notifications.Instance.Unregister("Show Logo Animation Done", OnShownLogoAnimation);
            Notifications.Instance.Unregister("Show Rocket", OnRocketsShown);
            Notifications.Instance.Unregister("Skipped Rocket", OnRocketsShown);
            Notifications.Instance.Unregister("Show Win Screen Done", OnWinScreenShown);
            Notifications.Instance.Unregister("Request Reload Game", RequestReload);
            Notifications.Instance.Unregister("Request Leave ExtraMove", RequestLeaveExtraMove);
            Notifications.Instance.Unregister("VisualEventsDone", VisualEventsDone);
        }

        /// <summary>
        /// These three handlers only set the flags that PlayEndGameSequence waits on; Skipped
        /// Rocket counts the same as Show Rocket.
        /// </summary>
        private void OnWinScreenShown(object payload) => meta.hasShownWinScreen = true;
        private void OnRocketsShown(object payload) => meta.hasFiredRockets = true;
        private void OnShownLogoAnimation(object payload) => meta.hasShownAnimation = true;

        /// <summary>
        /// The payload must be GameData; any other type makes the as-cast null, and the member
        /// access then throws.
        /// </summary>
        private void ChapterSet(object payload)
        {
            levels = (payload as GameData).levelContainer;
        }


        /// <summary>
        /// Uses the player's progress as the level ID, loads that level and applies pre-game
        /// boosters when the payload is a bool[]. The boosters change the Level object before
        /// StartGame, so they appear on the built boards. It also clears gameOver and
        /// lastAnimationsFinished, so the end state of an earlier level doesn't carry over.
        /// </summary>
        private void InitGame(object payload)
        {
            Tutorial.TutorialData tutorial = null;
            var player = BackendAdapter.Instance.GetPlayer();
            var gameSettingsData = BackendAdapter.Instance.GetGameSettings();

            scoreData = BackendAdapter.Instance.GetObjectData<ScoreData>("scoreData");
            gameOver = false;
            lastAnimationsFinished = false;
            meta.levelId = player.progress;
            meta.level = levels.GetLevel(meta.levelId);

            if (payload is bool[])
            {
                game.ApplyBoosters(payload as bool[], meta.level);
            }

            // When no tutorial is found, meta.tutorial is left as it was.
            if (levels.TryGetTutorial(player.progress, gameSettingsData.chapterSize, out tutorial))
            {
                meta.tutorial = tutorial;
            }

            game.StartGame(meta.level, scoreData, meta.tutorial);
            SoundManager.Instance.PlayMusicWithFadeIn("IngameLoop", 2f);
            // preGameBoostersUsed is the length of the bool[] payload, which counts false entries
            // too.
            Notifications.Instance.DispatchGameEvent(new Logic.Events.StartLevelEvent() { levelID = BackendAdapter.Instance.GetPlayer().progress, preGameBoostersUsed = payload is bool[] boosters ? boosters.Length : 0 });
        }

        /// <summary>
        /// A win means turnsLeft is not negative and no objective count matches x &gt; 0. Example:
        /// turnsLeft 0 with {0, 0} is a win, and turnsLeft 3 with {1, 0} is a loss. Input is turned
        /// off at once, and the data is kept for the end sequence.
        /// </summary>
        private void GameOver(object payload)
        {
            if (payload is EndGameData data)
            {
                var gameSettingsData = BackendAdapter.Instance.GetGameSettings();

                Notifications.Instance.Dispatch("Set input state", false);

                lastEndGameData = data;
                var win = lastEndGameData.turnsLeft >= 0 && !lastEndGameData.objectivesLeft.Contains(x => x > 0);

                StartCoroutine(EnableShowEndGame(win, lastEndGameData));//Will continue or quit depending on response from popup
            }
        }

        bool gameOver = false;
        bool lastAnimationsFinished = false;

        /// <summary>
        /// Sets gameOver so that VisualEventsDone is acted on, then waits for the next
        /// VisualEventsDone. A win then runs PlayEndGameSequence; a loss stops the music and queues
        /// the lose popup with extraMoveUsed as its cost value.
        /// </summary>
        IEnumerator EnableShowEndGame(bool win, EndGameData data)
        {
            gameOver = true;

            yield return new WaitUntil(() => lastAnimationsFinished);

            if (win)
            {
                StartCoroutine(PlayEndGameSequence(data));
            }
            else
            {
                SoundManager.Instance.StopMusic("IngameLoop", 1f);

                PopupUtility.QueuePopup("EndLevelLose1Popup", new EndLevelLose1VO { costValue = extraMoveUsed });
            }
        }

        /// <summary>
        /// Visual events that finish before GameOver are ignored, so only those arriving after it
        /// release the wait.
        /// </summary>
        void VisualEventsDone(object payload)
        {
            if (!gameOver)
            {
                return;
            }

            lastAnimationsFinished = true;
        }

        /// <summary>
        /// Disposes the engine, fades the music out over one second and loads the Splash scene.
        /// </summary>
        private void QuitGame(object payload)
        {
            game.Dispose();
            EndGameData data = lastEndGameData; //default
            if (payload is EndGameData _data)
            {
                data = _data;
            }

            SoundManager.Instance.StopMusic(1f);
            LoadManager.Instance.LoadScene("Splash", () => { });
        }

        public void UpdateLives(int _changeValue)
        {
        }

        /// <summary>
        /// Runs the win sequence in a fixed order, waiting on meta flags between steps. It sends
        /// EndLevelEvent and waits for the logo animation. It then opens the rockets overlay and
        /// has GameController fire the leftover moves until Show Rocket or Skipped Rocket. Next it
        /// shows the win screen and waits, and finally it dispatches Game Has Ended and opens
        /// EndLevelPopup. A wait whose flag is already true passes at once.
        /// </summary>
        IEnumerator PlayEndGameSequence(EndGameData endGameStats)
        {
            var gameSettingsData = BackendAdapter.Instance.GetGameSettings();
            var player = BackendAdapter.Instance.GetPlayer();
            SoundManager.Instance.StopMusic("IngameLoop", 0f);

            Debug.LogWarning("End level event from EndSequence");

            Notifications.Instance.DispatchGameEvent(new Logic.Events.EndLevelEvent
            {
                level = BackendAdapter.Instance.GetPlayer().progress,
                endGameData = lastEndGameData
            });

            Notifications.Instance.Dispatch("Show Logo Animation");

            yield return new WaitUntil(() => meta.hasShownAnimation); //wait until animation done

            Application.targetFrameRate = 60; //Hack: it somehow runs at 30fps after this point

            PopupUtility.OpenPopup("GameWonRocketsOverlayPopup");

            game.ExecuteEndGame();
            yield return new WaitUntil(() => meta.hasFiredRockets);

            Notifications.Instance.Dispatch("Show Win Screen");
            SoundManager.Instance.PlaySound("levelComplete_01");

            yield return new WaitUntil(() => meta.hasShownWinScreen);

            Notifications.Instance.Dispatch("Game Has Ended");

            // The popup shows 60 bonus coins for the level plus 2 per special piece created; for
            // example, 4 special pieces give 8.
            PopupUtility.OpenPopup("EndLevelPopup", new GameCore.Views.EndLevelVO()
            {
                levelIdx = meta.levelId,
                objectivesMet = endGameStats.objectivesLeft,
                objectives = meta.level?.objectives,
                levelBonusCoins = 60,
                specialPiecesCoins = endGameStats.specialPiecesCreated * 2,
                stars = endGameStats.stars,
            });
        }

        /// <summary>
        /// requestRestart is set only when the player has at least one life; with 0 or fewer lives
        /// it is cleared.
        /// </summary>
        public void RequestReload(object payload)
        {
            var player = BackendAdapter.Instance.GetPlayer();

            if (player.life <= 0)
            {
                meta.requestRestart = false;
                return;
            }
            else
            {
                meta.requestRestart = true;
            }
        }

        /// <summary>
        /// Declines further continues by clearing canUseExtraMove along with the pending request.
        /// </summary>
        private void RequestLeaveExtraMove(object payload)
        {
            canUseExtraMove = false;
            meta.requestedContinue = false;
        }

        /// <summary>
        /// Undoes GameOver: it turns input back on, clears the end flags here and in the
        /// objectives, and adds meta.requestedTurns to the turn count. Because
        /// lastAnimationsFinished is cleared, a later GameOver waits for new visual events.
        /// </summary>
        private void Continue()
        {
            Notifications.Instance.Dispatch("Set input state", true);

            meta.requestedContinue = false;
            gameOver = false;
            lastAnimationsFinished = false;
            game.objectives.gameOver = false;
            game.ContinueGame(meta.requestedTurns);
        }

        /// <summary>
        /// A true payload grants 2 turns at no charge. A false payload buys 5 turns with coins if
        /// the player has enough, and sets requestedContinue to whether the purchase went through.
        /// Example: a second purchase with 150 coins needs 200, so nothing is charged and
        /// requestedContinue becomes false. Any other payload type does nothing.
        /// </summary>
        private void RequestContinue(object payload)
        {
            if (payload is bool)
            {
                if ((bool)payload)
                {
                    meta.requestedTurns = 2;
                    meta.requestedContinue = true;
                }
                else
                {
                    var player = BackendAdapter.Instance.GetPlayer();
                    if (extraMoveUsed == 1 || extraMoveUsed == 2)
                    {
                        canUseExtraMove = player.inventory["coins"] >= 100 * extraMoveUsed;
                        meta.requestedContinue = canUseExtraMove;
                        if (canUseExtraMove)
                        {
                            var purchase = Inventory.GetEmptyInventory();
                            purchase.UpdateInventoryItem("coins", -(100 * extraMoveUsed));
                            Notifications.Instance.DispatchGameEvent(new PVBackendLogic.Events.InventoryChangeEvent
                            {
                                inventoryChange = purchase
                            });
                            // The count goes up only after a successful purchase, so a refused
                            // purchase keeps the same price.
                            extraMoveUsed++;
                            meta.requestedTurns = 5;
                        }
                    }
                    else if (extraMoveUsed > 2)
                    {
                        // From the third paid continue on, the price stays at 300.
                        canUseExtraMove = player.inventory["coins"] >= 300;
                        meta.requestedContinue = canUseExtraMove;
                        if (canUseExtraMove)
                        {
                            var purchase = Inventory.GetEmptyInventory();
                            purchase.UpdateInventoryItem("coins", -300);
                            Notifications.Instance.DispatchGameEvent(new PVBackendLogic.Events.InventoryChangeEvent
                            {
                                inventoryChange = purchase
                            });
                            extraMoveUsed++;
                            meta.requestedTurns = 5;
                        }
                    }
                }
                SoundManager.Instance.PlayMusic("IngameLoop"); //Music ON again.
            }
        }

        /// <summary>
        /// Dispatches Game quit without a payload, so QuitGame falls back to lastEndGameData.
        /// </summary>
        private void ReturnToHub()
        {
            Notifications.Instance.Dispatch("Game quit");
        }
    }
}
