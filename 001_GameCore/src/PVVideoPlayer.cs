/*
 * Plays either the inspector VideoClip or a URL into a RawImage, routing audio track 0 to the
 * sibling AudioSource. Play stores the callback and calls PreparePlayer. That either starts
 * playback at once or shows the loader and waits up to five seconds, while the prepareCompleted
 * event starts playback. While playing, a per-frame coroutine updates the timer and checks for
 * skip input. Every ending path goes through VideoEnded, which stops the player and calls the
 * callback with true for a finished or clicked video and false for skip, stop, error or timeout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
[RequireComponent(typeof(AudioSource))]
public class PVVideoPlayer : MonoBehaviour
{
    /// <summary>
    /// playedToEnd is true when the loop point is reached or VideoButton is clicked.
    /// </summary>
    public delegate void VideoEndedCallback(bool playedToEnd);

    public Button VideoButton;
    [SerializeField] private PVVideoPlayerTimer videoTimer;
    [SerializeField] private PVVideoPlayerLoader videoLoader;
    [SerializeField] private RawImage renderTarget;
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private VideoClip videoClip;
    [SerializeField] private bool skipOnClick;
    [SerializeField] private bool updateAspectRatio = true;
    /// <summary>
    /// When false, the prepareCompleted event does not start playback, but PreparePlayer still
    /// starts at once if the player is already prepared.
    /// </summary>
    public bool startWhenPrepared = true;
    private VideoEndedCallback videoEndedCallback;

    private void OnEnable()
    {
        // Subscriptions are tied to enable and disable, so events arriving while the object is
        // disabled are not handled.
        videoPlayer.errorReceived += VideoPlayerErrorReceived;
        videoPlayer.prepareCompleted += VideoPlayerprepareCompleted;
        videoPlayer.loopPointReached += VideoPlayerloopPointReached;
        VideoButton.onClick.AddListener(OnVideoClicked);
    }

    private void OnDisable()
    {
        videoPlayer.errorReceived -= VideoPlayerErrorReceived;
        videoPlayer.prepareCompleted -= VideoPlayerprepareCompleted;
        videoPlayer.loopPointReached -= VideoPlayerloopPointReached;
        VideoButton.onClick.RemoveListener(OnVideoClicked);
        
    }

    public void Play(VideoEndedCallback callback)
    {
        // This overload needs a clip assigned in the inspector; the URL overload does not.
        if (videoClip == null)
            throw new System.Exception("We need a video clip set to play with this method.");

        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.clip = videoClip;
        videoEndedCallback = callback;
        PreparePlayer();
    }

    public void Play(string url, VideoEndedCallback callback)
    {
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = url;
        videoEndedCallback = callback;
        PreparePlayer();
    }

    public void Prepare()
    {
        videoPlayer.Prepare();
    }
    
    private void PreparePlayer()
    {
        Debug.Log("Initialize play video");
        var audioSource = GetComponent<AudioSource>();
        // Audio routing is set before Prepare is called.
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);
        videoPlayer.Prepare();
        // True when the same source was already prepared, for example through the public Prepare
        // method.
        if (videoPlayer.isPrepared)
        {
            StartPlayBack();
        }
        else
        {
            StartCoroutine(WaitUntilVideoReady());
        }
    }

    private IEnumerator WaitUntilVideoReady()
    {
        Debug.Log("prepare video");
        renderTarget.gameObject.SetActive(false);
        if (videoLoader != null)
        {
            videoLoader.Loading();
        }

        if (videoTimer != null)
        {
            videoTimer.HideTimer();
        }

        // The deadline uses real time, so it is unaffected by Time.timeScale.
        var timeout = Time.realtimeSinceStartup + 5;
        while (videoPlayer.isPrepared == false && timeout > Time.realtimeSinceStartup)
        {
            yield return null;
        }

        // By this point prepareCompleted has normally started playback; if the player is still not
        // both prepared and playing, the video ends with false.
        if (!videoPlayer.isPlaying || !videoPlayer.isPrepared)
        {
            Debug.LogWarning("Video ended TIMED OUT. Url: " + videoPlayer.url + " Clip: " + videoPlayer.clip);
            VideoEnded(false);
        }
    }

    public void OnStopVideoClicked()
    {
        Debug.Log("video ended stop clicked");
        VideoEnded(false);
    }
    
    private void StartPlayBack()
    {
        Debug.Log("video playback started");
        if (videoLoader != null)
        {
            videoLoader.Hide();
        }

        if (videoTimer != null)
        {
            videoTimer.ShowTimer();
        }

        videoPlayer.Play();
        SetRenderTarget();
        StartCoroutine(VideoPlayerPlaying());
    }

    private void SetRenderTarget()
    {
        renderTarget.texture = videoPlayer.texture;

        if (updateAspectRatio)
        {
            // For example, a 1920x1080 texture gives about 1.78; renderTarget must have an
            // AspectRatioFitter.
            var renderAspectRatio = (float)videoPlayer.texture.width / videoPlayer.texture.height;
            renderTarget.GetComponent<AspectRatioFitter>().aspectRatio = renderAspectRatio;
        }

        renderTarget.gameObject.SetActive(true);
    }

    private IEnumerator VideoPlayerPlaying()
    {
        // The loop ends once the player stops, including after VideoEnded calls Stop.
        while (videoPlayer.isPlaying)
        {
            if (skipOnClick)
            {
                // Input.anyKey also counts mouse buttons.
                if (Input.anyKey || Input.touchCount > 0)
                {
                    SkipVideo();
                }
            }

            if (videoTimer != null)
            {
                videoTimer.UpdateTime(GetTotalTime(), GetTimeLeft());
            }

            yield return null;
        }
    }

    public void SkipVideo()
    {
        VideoEnded(false);
    }
    
    public void OnVideoClicked()
    {
        VideoEnded(true);
    }
    
    private float GetTimeLeft()
    {
        // For example, with frameCount 300, frame 150 and frameRate 30, the result is 5 seconds
        // left.
        return ((float) videoPlayer.frameCount - videoPlayer.frame) / videoPlayer.frameRate;
    }
    
    private float GetTotalTime()
    {
        return ((float)videoPlayer.frameCount) / videoPlayer.frameRate;
    }

    private void VideoPlayerprepareCompleted(VideoPlayer source)
    {
        if (!startWhenPrepared)
        {
            return;
        }

        Debug.Log("Video was prepared");
        StartPlayBack();
    }

    private void VideoPlayerloopPointReached(VideoPlayer source)
    {
        Debug.Log("Video ended, user watched to end");
        VideoEnded(true);
    }

    private void VideoPlayerErrorReceived(VideoPlayer source, string message)
    {
        Debug.Log($"Video ended, encountered an error. Message: {message}");
        VideoEnded(false);
    }

    private void VideoEnded(bool videoWatchedToEnd)
    {
        videoPlayer.Stop();
        renderTarget.gameObject.SetActive(false);
        if (videoTimer != null)
        {
            videoTimer.HideTimer();
        }

        if (videoEndedCallback != null)
        {
            // The callback is not cleared, so any later ending calls it again.
            videoEndedCallback(videoWatchedToEnd);
        }
    }
}
