/*
 * GameStateController's handler of "ClosedPopup": where the game goes once an end-of-level popup
 * has closed.
 * - EndLevelPopup (a win): back to the menu.
 * - EndLevelLose1Popup: with turns bought (requestedContinue) the level goes on with requestedTurns
 *   more; else, while the player has a life left, EndLevelLose2Popup offers a retry; else back to
 *   the menu.
 * - EndLevelLose2Popup: its play button sends "Request Reload Game" after closing it, so the answer
 *   is read a frame later: with requestRestart the level is loaded again with the boosters chosen
 *   in the popup (StartLevelEvent takes a life again); else back to the menu.
 */
using System.Collections;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;

namespace GameCore
{
    public partial class GameStateController
    {
        private void OnPopupClosed(object payload)
        {
            if (!(payload is ClosePopupParameters))
            {
                return;
            }
            var closed = (ClosePopupParameters)payload;

            if (closed.PopupName == "EndLevelPopup")
            {
                ReturnToHub();
            }
            else if (closed.PopupName == "EndLevelLose1Popup")
            {
                if (meta.requestedContinue)
                {
                    Continue();
                }
                else if (BackendAdapter.Instance.GetPlayer().life > 0)
                {
                    PopupUtility.OpenPopup("EndLevelLose2Popup", new EndLevelLose2VO { specialPiecesCoins = lastEndGameData.specialPiecesCreated * 2 });
                }
                else
                {
                    ReturnToHub();
                }
            }
            else if (closed.PopupName == "EndLevelLose2Popup")
            {
                StartCoroutine(Retry((closed.Popup as EndLevelLose2Popup).boosterButtons.boosterToggles));
            }
        }

        IEnumerator Retry(bool[] boosters)
        {
            yield return null;

            if (!meta.requestRestart)
            {
                ReturnToHub();
                yield break;
            }
            game.Dispose();
            LoadManager.Instance.LoadScene("Game", () =>
            {
                Notifications.Instance.Dispatch("SetLevel", boosters);
            });
        }
    }
}
