/*
 * Drives the star-quest button. Once the application has loaded, it fetches the player and game
 * settings from the backend and shows collected stars as a bar fill and "collected/goal" text.
 * When the chest is unlocked, it switches instead to the open look: green sprite, open label and
 * idle gift-box animation. Notification handlers redraw it when player data or the chest reward
 * changes, and each won-level notification runs a coroutine that advances the display by one star.
 * Every handler shares player and gameSettings, so none of them can draw until
 * GetUpdatedBackendData has filled both; clicking re-applies the state and opens the reward popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using Logic.Events;
using GameCore.Views;
using MidaVel.Plugin.Backend;

public class StarQuestButton : MonoBehaviour
{
    public Animator StarQuestBtnAnimator;
    public Animator giftBoxAnimator;
    public Button imageButton;
    public GameObject progressBarParent;
    public Image starProgress;
    public TextMeshProUGUI starProgressText;
    public TextMeshProUGUI starProgressTextShadow;
    public TextMeshProUGUI openText;
    public Sprite greenBtnSprite;
    public Sprite darkGreenBtnSprite;
    bool showBoxPanel;


    Player player;
    GameSettings gameSettings;

    private int _newStar;

    /// <summary>
    /// Handlers are registered on each enable; OnDisable removes the three notification
    /// registrations and every click listener, so repeated enable and disable cycles do not stack
    /// them.
    /// </summary>
    private void OnEnable()
    {
        MainApplication.OnApplicationLoaded(GetUpdatedBackendData);
        Notifications.Instance.Register("Get Star Chest Reward", UpdateUI);
        Notifications.Instance.Register("Update Star After Level", UpdateUIafterWinLevel);
        Notifications.Instance.Register("PlayerDataUpdated", UpdateButton);
        imageButton.onClick.AddListener(ButtonClicked);

    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("PlayerDataUpdated", UpdateButton);
        Notifications.Instance.Unregister("Get Star Chest Reward", UpdateUI);
        Notifications.Instance.Unregister("Update Star After Level", UpdateUIafterWinLevel);

        imageButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Fetches the player again so the redraw uses the backend's current player object.
    /// </summary>
    void UpdateButton(object payload)
    {
        player = BackendAdapter.Instance.GetPlayer();
        UpdateUI(payload);
    }

    /// <summary>
    /// Redraws from the cached player; the payload is ignored.
    /// </summary>
    void UpdateUI(object payload)
    {
        CheckButtonsState(player != null && player.starQuestChestUnlocked);
    }

    /// <summary>
    /// Picks one of two displays. If no new stars are pending, or the stars held before them
    /// already reach chestUnlockAt, it shows the full count and applies the locked or unlocked look
    /// from buttonsStatus. Otherwise it shows only the pre-new-star count, so AnimateStarsCO can
    /// count up from there. Example: chestUnlockAt 10, starsCollected 7 and newStars 2 show 5/10
    /// and a fill of 0.5.
    /// </summary>
    void CheckButtonsState(bool buttonsStatus)
    {




        // Handlers can fire before GetUpdatedBackendData assigns the player and game settings;
        // nothing is drawn until then.
        if (player == null || gameSettings == null)
            return;

        if (player.newStars == 0 || player.starsCollected - player.newStars >= gameSettings.chestUnlockAt)
        {
            // InverseLerp clamps to 0..1, so counts above the goal still give a full bar.
            starProgress.fillAmount = Mathf.InverseLerp(0, gameSettings.chestUnlockAt, player.starsCollected);
            starProgressTextShadow.text = starProgressText.text = player.starsCollected + "/" + gameSettings.chestUnlockAt;
            if (buttonsStatus)
            {

                if (giftBoxAnimator != null)
                {
                    giftBoxAnimator.ResetTrigger("Stop");
                    giftBoxAnimator.SetTrigger("Idle");
                }
                if (StarQuestBtnAnimator != null)
                {
                    StarQuestBtnAnimator.SetBool("IsActive", true);
                }
                if (imageButton != null)
                {
                    imageButton.image.sprite = greenBtnSprite;

                }
                if (openText != null)
                {
                    openText.gameObject.SetActive(true);
                }
                if (progressBarParent != null)
                {

                    progressBarParent.SetActive(false);
                }


            }
            else
            {
                if (giftBoxAnimator != null)
                {
                    giftBoxAnimator.ResetTrigger("Idle");
                    giftBoxAnimator.SetTrigger("Stop");
                }
                if (StarQuestBtnAnimator != null)
                {
                    StarQuestBtnAnimator.SetBool("IsActive", false);
                }
                if (imageButton != null)
                {
                    imageButton.image.sprite = darkGreenBtnSprite;

                }
                if (openText != null)
                {
                    openText.gameObject.SetActive(false);
                }
                if (progressBarParent != null)
                {

                    progressBarParent.SetActive(true);
                }


            }
        }
        else
        {
            // The pending-star case changes only fill and text, leaving animators, sprite and
            // panels as they were.
            starProgress.fillAmount = Mathf.InverseLerp(0, gameSettings.chestUnlockAt, player.starsCollected - player.newStars);
            starProgressTextShadow.text = starProgressText.text = ((player.starsCollected - player.newStars).ToString() + "/" + gameSettings.chestUnlockAt.ToString());
        }


    }

    /// <summary>
    /// Each notification starts one coroutine run, which accounts for one more pending star.
    /// </summary>
    public void UpdateUIafterWinLevel(object payload)
    {

        StartCoroutine(AnimateStarsCO());

    }

    /// <summary>
    /// _newStar counts the pending stars already shown and lives across runs. The fill adds
    /// elapsedTime, which stays below 0.3, to the shown count, so the bar creeps part of a star
    /// forward. With 7 collected and 2 new, the texts read 5/10, then 6/10, then 7/10 with the
    /// wrap-up.
    /// </summary>
    IEnumerator AnimateStarsCO()
    {
        for (float elapsedTime = 0, duration = 0.3f; elapsedTime < duration; elapsedTime += Time.deltaTime)
        {
            starProgress.fillAmount = Mathf.InverseLerp(0, gameSettings.chestUnlockAt, player.starsCollected - player.newStars + _newStar + elapsedTime);
            yield return null;
        }
        starProgressTextShadow.text = starProgressText.text = (player.starsCollected - player.newStars + _newStar).ToString() + "/" + gameSettings.chestUnlockAt;
        // When every pending star has been shown, applies the unlocked look if needed, dispatches
        // newStarEvent with 0 and writes the full count.
        if (player.newStars == _newStar)
        {
            if (player.starQuestChestUnlocked)
            {

                giftBoxAnimator.ResetTrigger("Stop");
                giftBoxAnimator.SetTrigger("Idle");
                StarQuestBtnAnimator.SetBool("IsActive", true);
                imageButton.image.sprite = greenBtnSprite;
                openText.gameObject.SetActive(true);
                progressBarParent.SetActive(false);
            }
            Notifications.Instance.DispatchGameEvent(new Logic.Events.newStarEvent() { newStar = 0 });
            starProgressTextShadow.text = starProgressText.text = player.starsCollected.ToString() + "/" + gameSettings.chestUnlockAt;
        }
        _newStar++;
    }

    /// <summary>
    /// Re-applies the current state before opening the popup; openBox tells the popup whether the
    /// chest is unlocked.
    /// </summary>
    void ButtonClicked()
    {
        if (player == null)
            return;
        CheckButtonsState(player.starQuestChestUnlocked);



        PopupUtility.OpenPopup("StarQuestPopup", new StarQuestVO { openBox = player.starQuestChestUnlocked });
    }

    /// <summary>
    /// Callback passed to MainApplication.OnApplicationLoaded. It is the only place gameSettings is
    /// assigned, so chestUnlockAt is read only after it has run.
    /// </summary>
    void GetUpdatedBackendData()
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();
        CheckButtonsState(player.starQuestChestUnlocked);

    }
}
