/*
 * Opens "LivesShopPopup" when the cached player has fewer than 5 lives. Otherwise it shows a
 * "lives full" text that floats up 100 units over 2 seconds and then hides. The player is read on
 * enable, or set to a new Player when BackendAdapter.Instance is null, and reread through
 * MainApplication.OnApplicationLoaded.
 */
using GameCore.Views;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LivesShopButton : MonoBehaviour
{
    #region PUBLIC_VARIABLES
    public Button imageButton;
    public TextMeshProUGUI livesFullText;
    #endregion PUBLIC_VARIABLES

    #region PRIVATE_VARIABLES
    private Player player;
    private GameSettings gameSettings;

    private Vector2 livesFullTxtstartPos;

    private Coroutine livesTextCoroutine;

    #endregion PRIVATE_VARIABLES

    #region UNITY_CALLBACKS

    private void OnEnable()
    {
        MainApplication.OnApplicationLoaded(GetUpdatedBackendData);
        player = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetPlayer() : new Player();
        gameSettings = BackendAdapter.Instance != null ? BackendAdapter.Instance.GetGameSettings() : new GameSettings();

        livesFullTxtstartPos = livesFullText.rectTransform.anchoredPosition;

        imageButton.onClick.AddListener(ButtonClicked);
    }

    private void OnDisable()
    {
        imageButton.onClick.RemoveAllListeners();
    }
    #endregion UNITY_CALLBACKS

    #region PRIVATE_METHODS

    private void ButtonClicked()
    {
        SoundManager.Instance.PlaySound("ButtonClick");

        // Uses the cached player, so the count is only as fresh as the last enable or load
        // refresh.
        if (player.life < 5)
        {
            PopupUtility.OpenPopup("LivesShopPopup");
        }
        else
        {
            livesFullText.gameObject.SetActive(true);
            // Moving back to the start before restarting means a second click replays the float
            // from the start, not from mid-air, because the coroutine reads its start from the
            // current position.
            livesFullText.rectTransform.anchoredPosition = livesFullTxtstartPos;
            if (livesTextCoroutine != null)
            {
                StopCoroutine(livesTextCoroutine);
            }
            livesTextCoroutine = StartCoroutine(LivesTextAnimator(livesFullText.rectTransform));
        }

    }

    private IEnumerator LivesTextAnimator(RectTransform rect)
    {
        float elapsedTime = 0;
        livesFullTxtstartPos = rect.anchoredPosition;

        while (elapsedTime <= 2f)
        {
            elapsedTime += Time.deltaTime;
            // Lerp clamps at 1, so the last frame may pass 2 seconds without moving beyond 100
            // units.
            rect.anchoredPosition = Vector2.Lerp(livesFullTxtstartPos,
                livesFullTxtstartPos + Vector2.up * 100f,
                    elapsedTime / 2f);
            yield return null;
        }
        livesFullText.gameObject.SetActive(false);
        rect.anchoredPosition = livesFullTxtstartPos;
    }

    #endregion PRIVATE_METHODS

    #region NOTIFICATIONS

    private void GetUpdatedBackendData()
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();
    }

    #endregion NOTIFICATIONS
}
