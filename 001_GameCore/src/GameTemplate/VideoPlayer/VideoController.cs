/*
 * Drives a VideoPlayer with play, pause, close and slider seeking, and keeps the time labels and
 * slider in step with the decoded frames. The controls sit under a background object and a
 * CanvasGroup. They fade out a few seconds after play and fade back in when the background is
 * clicked, and the background's active state (without a background, the CanvasGroup's alpha) serves
 * as the visible flag. Only one fade coroutine runs at a time, through StartFadeRoutine. Enabling the
 * component starts playback at once.
 */
using System.Collections;
using MidaVel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GameTemplate.VideoPlayer
{
	public class VideoController : MonoBehaviour
	{
		[Header("Required references")] [SerializeField]
		private UnityEngine.Video.VideoPlayer videoPlayer;

		[Header("Optional references")] [SerializeField]
		private UnityEngine.UI.Image background;

		[SerializeField] private UnityEngine.UI.Button playButton;
		[SerializeField] private UnityEngine.UI.Button pauseButton;
		[SerializeField] private UnityEngine.UI.Button closeButton;
		[SerializeField] private UnityEngine.UI.Slider videoTimeSlider;
		[SerializeField] private TextMeshProUGUI currentTimeLabel;
		[SerializeField] private TextMeshProUGUI totalVideoTimeLabel;

		[Header("Settings")] [Range(0, 2)] [SerializeField]
		private float fadeTime = 1;

		[Range(0, 10)] [SerializeField] private float fadeOutAfterDelay = 2;

		[SerializeField] private CanvasGroup canvasGroup;

		private float totalVideoTime;

		private IEnumerator fadeRoutine;

		private void OnEnable()
		{
			// Frame-ready events must be switched on for OnFrameReady to be called.
			videoPlayer.sendFrameReadyEvents = true;
			videoPlayer.frameReady += OnFrameReady;
			videoPlayer.prepareCompleted += OnPrepareCompleted;
			Play();
		}

		private void OnDisable()
		{
			videoPlayer.frameReady -= OnFrameReady;
			videoPlayer.prepareCompleted -= OnPrepareCompleted;
		}

		/// <summary>
		/// While the slider is held, frame updates are unsubscribed so they do not move the handle
		/// under the finger. On release, the player seeks to the handle's position and the updates
		/// are resubscribed.
		/// </summary>
		public void OnSliderSelect()
		{
			videoPlayer.frameReady -= OnFrameReady;
		}

		public void OnSliderDeselect()
		{
			Seek(videoTimeSlider.normalizedValue);
			videoPlayer.frameReady += OnFrameReady;
		}

		public void Seek(float seekPoint)
		{
			seekPoint = Mathf.Clamp01(seekPoint);
			// Example: a video of 3000 frames at seek point 0.5 goes to frame 1500. Values outside
			// 0 to 1 are clamped first.
			videoPlayer.frame = Mathf.FloorToInt(videoPlayer.frameCount * seekPoint);
		}

		public void OnSliderValueChanged(float value)
		{
			// Shows the time under the handle while dragging. totalVideoTime is set only in
			// OnPrepareCompleted when totalVideoTimeLabel is assigned, and it stays 0 otherwise.
			var newTime = totalVideoTime * value;
			if (currentTimeLabel != null)
			{
				currentTimeLabel.text = TimeConverter.ConvertSecondsToMMSS(Mathf.FloorToInt(newTime));
			}
		}

		public void OnBackgroundClicked()
		{
			if (background != null ? background.gameObject.activeSelf : canvasGroup != null && canvasGroup.alpha > 0)
			{
				StartFadeRoutine(FadeOut());
			}
			else
			{
				StartFadeRoutine(FadeIn());
			}
		}

		public void Close()
		{
			if (canvasGroup != null)
			{
				canvasGroup.alpha = 0;
			}

			if (background != null)
			{
				background.gameObject.SetActive(false);
			}

			if (closeButton != null)
			{
				SoundManager.Instance.PlaySound("ButtonClick");
			}

			gameObject.SetActive(false);
		}

		public void Play()
		{
			videoPlayer.Play();
			if (playButton != null)
			{
				SoundManager.Instance.PlaySound("ButtonClick");
				playButton.gameObject.SetActive(false);
			}

			if (pauseButton != null)
			{
				pauseButton.gameObject.SetActive(true);
			}

			// The delayed fade-out starts only when the controls are fully shown.
			if (canvasGroup != null && canvasGroup.alpha == 1)
			{
				StartFadeRoutine(FadeOutAfterDelay());
			}
		}

		public void Pause()
		{
			videoPlayer.Pause();
			if (playButton != null)
			{
				playButton.gameObject.SetActive(true);
			}

			if (pauseButton != null)
			{
				SoundManager.Instance.PlaySound("ButtonClick");
				pauseButton.gameObject.SetActive(false);
			}

			// Stopping the fade keeps the controls at their current opacity while the video is
			// paused.
			if (fadeRoutine != null)
			{
				StopCoroutine(fadeRoutine);
			}
		}

		private void OnPrepareCompleted(UnityEngine.Video.VideoPlayer source)
		{
			if (totalVideoTimeLabel != null)
			{
				// Example: 1800 frames at 30 fps give 60 seconds.
				totalVideoTime = (float)videoPlayer.frameCount / videoPlayer.frameRate;
				totalVideoTimeLabel.text = TimeConverter.ConvertSecondsToMMSS(Mathf.FloorToInt(totalVideoTime));
			}
		}

		private void OnFrameReady(UnityEngine.Video.VideoPlayer source, long frameIdx)
		{
			var progress = frameIdx / (float)videoPlayer.frameCount;
			var currentTime = Mathf.FloorToInt(totalVideoTime * progress);
			if (videoTimeSlider != null)
			{
				videoTimeSlider.normalizedValue = progress;
			}

			if (currentTimeLabel != null)
			{
				currentTimeLabel.text = TimeConverter.ConvertSecondsToMMSS(currentTime);
			}
		}

		private void StartFadeRoutine(IEnumerator routine)
		{
			// Any running fade is stopped first, so a fade-in and a fade-out never compete over
			// the alpha.
			if (fadeRoutine != null)
			{
				StopCoroutine(fadeRoutine);
			}

			fadeRoutine = routine;
			StartCoroutine(fadeRoutine);
		}

		private IEnumerator FadeOutAfterDelay()
		{
			yield return new WaitForSeconds(fadeOutAfterDelay);
			StartFadeRoutine(FadeOut());
		}

		private IEnumerator FadeIn()
		{
			if (background != null)
			{
				background.gameObject.SetActive(true);
			}

			if (canvasGroup == null)
			{
				yield break;
			}

			var time = canvasGroup.alpha;
			while (time < 1)
			{
				// Alpha rises by 1/fadeTime per second from its current value, so a fade from 0.5
				// with a fadeTime of 1 takes about half a second. The assignment after the loop
				// pins it to exactly 1.
				time += Time.deltaTime / fadeTime;
				canvasGroup.alpha = time;
				yield return null;
			}

			canvasGroup.alpha = 1;
			// After a manual fade-in during playback, the controls hide again once
			// fadeOutAfterDelay has passed.
			if (videoPlayer.isPlaying)
			{
				StartFadeRoutine(FadeOutAfterDelay());
			}
		}

		private IEnumerator FadeOut()
		{
			if (canvasGroup == null)
			{
				if (background != null)
				{
					background.gameObject.SetActive(false);
				}

				yield break;
			}

			var time = canvasGroup.alpha;
			while (time > 0)
			{
				time -= Time.deltaTime / fadeTime;
				canvasGroup.alpha = time;
				yield return null;
			}

			canvasGroup.alpha = 0;
			// The background is deactivated only after the fade completes, and OnBackgroundClicked
			// reads that as hidden.
			if (background != null)
			{
				background.gameObject.SetActive(false);
			}
		}
	}
}
