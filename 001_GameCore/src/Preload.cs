/*
 * Runs the startup splash. Once the backend reports ready, it waits out the splash time, plays the
 * intro video if needed, then loads the first scene. OnEnable starts the timer, Start prepares the
 * video without auto-play, and LoadSplash starts the coroutine that reaches StartGame directly or
 * from the video's end callback.
 */
using Logic;
using System.Collections;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Preload : MonoBehaviour
{
    public Canvas splashCanvas;
    public float[] uiDuration = new float[1];
    public Image[] splashImages = new Image[1];
    public PVVideoPlayer video;

    private float timeSinceStart;

    private void OnEnable()
    {
        timeSinceStart = Time.time;
        splashImages[0].enabled = true;
        Notifications.Instance.Register("BackendInitialized", LoadSplash);
    }

    private void Start()
    {
        video.startWhenPrepared = false;
        video.Prepare();
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("BackendInitialized", LoadSplash);
    }

    private void LoadSplash(object payload)
    {
        StartCoroutine(LoadSplashCO());
    }

    private void StartGame()
    {
        MainApplication.OnApplicationLoaded(
                () =>
                {
                    // New players, with progress 0, go straight into the Game scene and get
                    // "SetLevel" with three false flags once it loads; everyone else goes to
                    // Splash.
                    if (BackendAdapter.Instance.GetPlayer().progress == 0)
                    {
                        LoadManager.Instance.LoadScene("Game", () =>
                        {
                            Notifications.Instance.Dispatch("SetLevel", new[] { false, false, false });
                        });
                    }
                    else
                    {
                        LoadManager.Instance.LoadScene("Splash");
                    }
                }
            );
    }

    private IEnumerator LoadSplashCO()
    {
        // Waits until the sum of uiDuration has passed since OnEnable; durations {2, 1.5} hold the
        // splash for 3.5 seconds.
        yield return new WaitUntil(
                () => Time.time > uiDuration.Sum() + timeSinceStart
            );
        _ = LoadManager.Instance;

        // FirstVideo becomes true when the intro ends, so later launches skip straight to
        // StartGame.
        if (PlayerUtility.Settings.FirstVideo)
        {
            StartGame();
        }
        else
        {
            video.startWhenPrepared = true;
            video.GetComponent<Canvas>().enabled = true;
            splashCanvas.enabled = false;
            video.Play(OnIntroVideoEnded);
        }
    }

    private void OnIntroVideoEnded(bool success)
    {
        // Set whether or not playback succeeded.
        PlayerUtility.Settings.FirstVideo = true;
        StartGame();
    }
}
