/*
 * Shows the daily-spin buttons and a countdown until the next spin is allowed. Player data
 * refreshes feed UpdateTimer. These come from "PlayerDataUpdated" and from the callback handed to
 * MainApplication.OnApplicationLoaded. UpdateTimer works out the seconds left, then either shows
 * the timer with both buttons locked or hides it and unlocks them. Update counts down once per
 * second while the timer shows. A click opens "DailySpinPopup" and subscribes to "Daily Reward
 * Claimed", so a claim recomputes the timer.
 */
using GameCore.Views;
using I2.Loc;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Events;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BonusButton : MonoBehaviour
{
    #region PUBLIC_VARIABLES
    public Button imageButton;
    public Button textButton;
    public Button timerButton;
    #endregion PUBLIC_VARIABLES

    #region PRIVATE_VARIABLES
    private TextMeshProUGUI timerText;
    private long lastRemainSecs;
    private TimeSpan remainingTimeSpan;
    private Player player;
    private GameSettings gameSettings;
    private float elapsedTime = 0f;
    #endregion PRIVATE_VARIABLES

    #region UNITY_CALLBACKS
    private void OnEnable()
    {
        timerText = timerButton.GetComponentInChildren<TextMeshProUGUI>();

        Notifications.Instance.Register("PlayerDataUpdated", GetUpdatedBackendData);

        imageButton.onClick.AddListener(ButtonClicked);
        textButton.onClick.AddListener(ButtonClicked);

        MainApplication.OnApplicationLoaded(GetUpdatedBackendData);
    }

    private void OnDisable()
    {
        imageButton.onClick.RemoveAllListeners();
        textButton.onClick.RemoveAllListeners();

        Notifications.Instance.Unregister("Daily Reward Claimed", RewardClaimed);
        Notifications.Instance.Unregister("PlayerDataUpdated", GetUpdatedBackendData);
    }

    #endregion UNITY_CALLBACKS

    #region PRIVATE_METHODS
    private void ButtonClicked()
    {
        // Subscribed just before opening the popup so that a claim made inside it reaches
        // RewardClaimed; OnDisable drops this subscription.
        Notifications.Instance.Register("Daily Reward Claimed", RewardClaimed);
        PopupUtility.OpenPopup("DailySpinPopup");
    }

    private void RewardClaimed(object payload)
    {
        UpdateTimer();
    }

    private void Update()
    {
        if (timerButton.gameObject.activeSelf)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 1)
            {
                // Subtracting 1 instead of zeroing keeps the leftover, so frame times of 0.6 and
                // 0.6 give one tick and carry 0.2.
                elapsedTime -= 1f;
                remainingTimeSpan = remainingTimeSpan.Subtract(TimeSpan.FromSeconds(1));

                if (timerText == null)
                {
                    timerText = timerButton.GetComponentInChildren<TextMeshProUGUI>();
                }

                timerText.text = string.Format("{0:00}:{1:00}:{2:00}", remainingTimeSpan.Hours, remainingTimeSpan.Minutes, remainingTimeSpan.Seconds);

                if (remainingTimeSpan.TotalSeconds <= 0)
                {
                    timerButton.gameObject.SetActive(false);
                    imageButton.interactable = true;
                    textButton.interactable = true;
                }
            }
        }
    }

    private void UpdateTimer()
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();

        // Both buttons appear once the next level (progress + 1) reaches dailySpinLevelActive;
        // with progress 4 and a threshold of 5 they are shown.
        imageButton.gameObject.SetActive((player.progress + 1) >= gameSettings.dailySpinLevelActive);
        textButton.gameObject.SetActive((player.progress + 1) >= gameSettings.dailySpinLevelActive);

        // Time since the last spin, with GetTime and dailySpinTimestamp treated as seconds. With
        // timeBetweenSpins 86400 and 3600 seconds elapsed, 82800 remain and the text reads
        // 23:00:00. An overdue spin gives a negative value and takes the unlock branch below.
        TimeSpan t = TimeSpan.FromSeconds(PVBackendLogic.Events.BaseEvent.GetTime - player.dailySpinTimestamp);

        lastRemainSecs = gameSettings.timeBetweenSpins - (long)t.TotalSeconds;
        remainingTimeSpan = TimeSpan.FromSeconds(lastRemainSecs);

        if (timerText == null)
        {
            timerText = timerButton.GetComponentInChildren<TextMeshProUGUI>();
        }

        timerText.text = string.Format("{0:00}:{1:00}:{2:00}", remainingTimeSpan.Hours, remainingTimeSpan.Minutes, remainingTimeSpan.Seconds);

        if (remainingTimeSpan.TotalSeconds > 0)
        {
            timerButton.gameObject.SetActive(true);
            imageButton.interactable = false;
            textButton.interactable = false;
            return;
        }

        timerButton.gameObject.SetActive(false);
        imageButton.interactable = true;
        textButton.interactable = true;
    }

    #endregion PRIVATE_METHODS

    #region NOTIFICATIONS
    /// <summary>
    /// Parameterless form for MainApplication.OnApplicationLoaded; it forwards to the notification
    /// handler with a null payload.
    /// </summary>
    private void GetUpdatedBackendData()
    {
        GetUpdatedBackendData(null);
    }

    private void GetUpdatedBackendData(object payload)
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();

        UpdateTimer();
    }
    #endregion NOTIFICATIONS
}
