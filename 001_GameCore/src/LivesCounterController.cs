/*
 * Keeps the lives widget in step with infinite lives. Player and settings are cached through
 * MainApplication.OnApplicationLoaded and on "Updated Backend Data"; each "TimerTick" carries a
 * long timestamp. While infinite lives last, every tick dispatches "Updated widget counts" with
 * the remaining time as text. After they end, one plain update is sent, and later ticks send
 * nothing until infinite lives return.
 */
using MidaVel.Plugin.Backend;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LivesCounterController : MonoBehaviour
{
    #region PUBLIC_VARIABLES

    #endregion PUBLIC_VARIABLES

    #region PRIVATE_VARIABLES
    private Player player;
    private GameSettings gameSettings;
    private TimeSpan remainingTimeSpan;
    private TimeSpan InfinitLivesTimePassed;
    #endregion PRIVATE_VARIABLES

    #region UNITY_CALLBACKS

    private void OnEnable()
    {
        Notifications.Instance.Register("Updated Backend Data", GetUpdatedBackendData);
        Notifications.Instance.Register("TimerTick", TimerTick);

    }

    private void GetUpdatedBackendData(object payload)
    {
        GetUpdatedBackendData();
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("Updated Backend Data", GetUpdatedBackendData);
        Notifications.Instance.Unregister("TimerTick", TimerTick);
    }

    private void Awake()
    {
        MainApplication.OnApplicationLoaded(GetUpdatedBackendData);
    }

    #endregion UNITY_CALLBACKS

    #region PRIVATE_METHODS

    private void GetUpdatedBackendData()
    {
        player = BackendAdapter.Instance.GetPlayer();
        gameSettings = BackendAdapter.Instance.GetGameSettings();
    }

    /// <summary>
    /// Starts true so that the first tick without infinite lives still sends one plain widget
    /// update.
    /// </summary>
    private bool infiniteRanOut = true;
    private void TimerTick(object payload)
    {
        // Relies on player having been cached; the payload must be a boxed long.
        long timestamp = (long)payload; 

        if (player.HasInfiniteLives)
        {
            var timerText = GetDynamicDurationShort(player.livesUnlimTill - timestamp);
            infiniteRanOut = true;

            Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().life,
                animateCount = false,
                textOverride = timerText,
                showInfiniteLives = true
            });

        }
        else if(infiniteRanOut)
        {
            Notifications.Instance.Dispatch("Updated widget counts", new LivesWidget
            {
                getCount = () => BackendAdapter.Instance.GetPlayer().life,
                animateCount = false,
            });
            infiniteRanOut = false;
        }   
    }

    /// <summary>
    /// Picks the largest unit with at least one whole count and rounds to it: 5000 seconds is 1.39
    /// hours, shown as "1h", and 3000 is "50m". Anything under one second, including zero and
    /// negatives, gives an empty string.
    /// </summary>
    public static string GetDynamicDurationShort(long seconds)
    {
        string result = "";
        TimeSpan t;

        // Values past TimeSpan's range are clamped, since FromSeconds would throw for them.
        if ((double)seconds <= TimeSpan.MaxValue.TotalSeconds)
        {
            t = TimeSpan.FromSeconds(seconds);
        }
        else
        {
            t = TimeSpan.MaxValue;
        }

        if (t.TotalDays >= 365)
        {
            // Years use whole days divided by 365 with integer division.
            result = $"{t.Days / 365:0}y";
        }
        else if (t.TotalDays >= 1)
        {
            result = $"{t.TotalDays:0}d";
        }
        else if (t.TotalHours >= 1)
        {
            result = $"{t.TotalHours:0}h";
        }
        else if (t.TotalMinutes >= 1)
        {
            result = $"{t.TotalMinutes:0}m";
        }
        else if (t.TotalSeconds >= 1)
        {
            result = $"{t.TotalSeconds:0}s";
        }

        return result;
    }

    #endregion PRIVATE_METHODS

    #region NOTIFICATIONS

    #endregion NOTIFICATIONS
}
