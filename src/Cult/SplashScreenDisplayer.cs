/*
 * Plays a full-screen video over a background canvas and camera, then fades it out and hands the
 * display back to the main camera and UI. SetVideoClip stores the clips and the subtitle and skip
 * options. Initialize must follow it to start playback and the FadeAway coroutine, which waits the
 * clip length before fading and deactivating the object. While a clip plays, Update keeps the game
 * UI hidden, retries with the VP8 clip if the player is not prepared in time, and lets a key jump
 * straight to the fade.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using static FMODUnity.RuntimeManager;

namespace Cult
{
	public class SplashScreenDisplayer : MonoBehaviour
	{
		#region Variables
		[SerializeField]
		public AudioSource _videoPlayerAudioSource;
		[SerializeField]
		private VideoPlayer _videoPlayer;
		[SerializeField]
		private SubtitlesController _subtitles;
		[SerializeField]
		private Text SkipText;
		[SerializeField]
		private Canvas _backgroundCanvas;
		[SerializeField]
		private CanvasGroup _backgroundCanvasGroup;
		[SerializeField]
		private Camera _backgroundCamera;
		[SerializeField]
		private VideoClip _videoClip_VP8;
		[SerializeField]
		private VideoClip _videoClip_H264;
		[SerializeField]
		private AudioClip _audioClip;
		[SerializeField]
		private float _fadeTime;
		[SerializeField]
		private float _fadeSpeed;
		[SerializeField]
		private KeyCode _skipButton;
		public bool playInLoop;
		[SerializeField]
		private bool _playAudio;
		private Coroutine _fadingCoroutine;
		/// <summary>
		/// Seconds set by SetVideoClip and compared against _totalElapsedTime.
		/// </summary>
		private int _allowSkipAfter;
		[SerializeField]
		private bool _allowSkip;
		[SerializeField]
		private float _changeClipTime = 0.4f;
		/// <summary>
		/// Unscaled seconds since the last SetVideoClip, used to gate skipping.
		/// </summary>
		private float _totalElapsedTime;
		/// <summary>
		/// Unscaled seconds since the last Play(), used to detect a video that never got prepared.
		/// </summary>
		private float _timer;
		/// <summary>
		/// True from each Play() until the wait in FadeAway ends. Update does nothing while this is
		/// false.
		/// </summary>
		private bool _shouldBePlaying;
		private bool _showSubtitles;
		internal bool IsActive => gameObject.activeInHierarchy;
		#endregion

		internal void Initialize(bool checkIfFmodInitialized = true)
		{
			// Volume is applied now and again whenever the user settings change.
			GameFlowController.i.userSettings.OnSettingsChanged += UpdateVideoVolume;
			UpdateVideoVolume(ESetting.All);
			// The object is activated before the checks, and each early exit below turns it off
			// again.
			gameObject.SetActive(true);
			try
			{
				// IsInitialized comes from FMODUnity.RuntimeManager through the static using. When
				// FMOD is not ready the splash is skipped entirely, and an exception from this
				// check is treated the same way.
				if (checkIfFmodInitialized && !IsInitialized)
				{
					gameObject.SetActive(false);
					return;
				}
			}
			catch (Exception ex)
			{
				gameObject.SetActive(false);
				Debug.LogException(ex);
				return;
			}
			if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.playVideoClips)
			{
				gameObject.SetActive(false);
				return;
			}
			// Pausing stays blocked until FadeAway finishes.
			if (CGC.i != null && CGC.i.uiController != null)
			{
				CGC.i.uiController.CanPause = false;
			}
			_videoPlayer.targetCameraAlpha = 1f;
			_backgroundCanvasGroup.alpha = 1f;
			// The background camera only takes over when a main camera exists to hand back to.
			if (CGC.i != null && CGC.i.mainCamera != null)
			{
				_backgroundCamera.gameObject.SetActive(true);
				_backgroundCanvas.worldCamera = _backgroundCamera;
				CGC.i.mainCamera.gameObject.SetActive(false);
			}
			if (_playAudio)
			{
				_videoPlayer.SetTargetAudioSource(0, _videoPlayerAudioSource);
			}
			float delay = 0f;
			// H264 is preferred and VP8 is the fallback. Delay stays 0 when both clips are null,
			// so the fade starts almost at once.
			try
			{
				if (_videoClip_H264 != null)
				{
					delay = Play(_videoClip_H264);
				}
				else if(_videoClip_VP8 != null)
				{
					delay = Play(_videoClip_VP8);
				}
			}
			catch(Exception e)
			{
				Debug.Log("SplashScreenDisplayer Exception: \n" + e);
				// An exception from the H264 attempt is answered by retrying with VP8.
				delay = Play(_videoClip_VP8);
			}
			if (_audioClip != null)
			{
				_videoPlayerAudioSource.clip = _audioClip;
			}
			// This must come after SetActive(true), because Unity does not start coroutines on
			// inactive objects.
			_fadingCoroutine = StartCoroutine(FadeAway(delay, playInLoop));
		}

		private void UpdateVideoVolume(ESetting setting)
		{
			UserSettings directorySettings = GameFlowController.i.userSettings;
			if (setting == ESetting.All || setting == ESetting.DialogVolume)
			{
				// Dialogue volume is scaled by master volume, so 0.5 and 0.8 give 0.4. Other
				// settings are ignored.
				_videoPlayerAudioSource.volume = directorySettings.voiceDialogueVolumeTEST * directorySettings.masterVolume;
			}
		}

		/// <summary>
		/// Returns the clip length in seconds for the fade delay, or 0 for a null clip.
		/// </summary>
		private float Play(VideoClip clip)
		{
			float delay = 0f;
			if (clip != null)
			{
				Debug.Log(string.Format("SplashScreenDisplayer: Play: Try to play {0}", clip.name));
				delay = (float)clip.length;
				_videoPlayer.clip = clip;
				Play();
			}
			return delay;
		}

		private void Play()
		{
			_videoPlayer.Play();
			_shouldBePlaying = true;
			// Resetting _timer restarts Update's preparation check from this play order.
			_timer = 0f;
			if (_showSubtitles)
			{
				_subtitles.StartSubtitles();
			}
		}

		private IEnumerator FadeAway(float delay, bool playInLoop = false)
		{
			do
			{
				// With time nearly stopped, a scaled wait would never end, so the clip length is
				// waited in real time instead.
				if (Time.timeScale < 0.01f)
				{
					yield return new WaitForSecondsRealtime(delay);
				}
				else
				{
					yield return new WaitForSeconds(delay);
				}
				_shouldBePlaying = false;
				// Looping replays after a 0.3 s real-time pause and never fades, so the object
				// stays active while playInLoop is set.
				if (playInLoop)
				{
					yield return new WaitForSecondsRealtime(0.3f);
					Play();
				}
				else
				{
					Camera cam = CGC.i.mainCamera;
					// The hand-back to the main camera only happens if that camera is still
					// present; otherwise the background camera stays on.
					if (cam != null && !cam.Equals(null))
					{
						_backgroundCanvas.worldCamera.gameObject.SetActive(false);
						_backgroundCanvas.worldCamera = CGC.i.mainCamera;
						CGC.i.mainCamera.gameObject.SetActive(true);
					}
					float elapsedTime = 0f;
					// Each step lowers both alphas by _fadeSpeed and waits _fadeSpeed real
					// seconds. With _fadeTime 1 and _fadeSpeed 0.1 that is ten steps from 1 to 0
					// over about one second. A _fadeSpeed of 0 never leaves the loop.
					while (elapsedTime < _fadeTime)
					{
						elapsedTime += _fadeSpeed;
						_videoPlayer.targetCameraAlpha -= _fadeSpeed;
						_backgroundCanvasGroup.alpha -= _fadeSpeed;
						yield return new WaitForSecondsRealtime(_fadeSpeed);
					}
				}
			}
			while (playInLoop);
			// Restores the UI and the pausing that Initialize and Update suppressed.
			if (CGC.i != null && CGC.i.uiController != null)
			{
				CGC.i.uiController.ShowUi(true);
				CGC.i.uiController.CanPause = true;
			}
			gameObject.SetActive(false);
			yield break;
		}

		private void Update()
		{
			// Unscaled time keeps both timers running while the game is paused.
			_totalElapsedTime += Time.unscaledDeltaTime;
			_timer += Time.unscaledDeltaTime;
			if (_shouldBePlaying)
			{
				if (CGC.i != null && CGC.i.uiController != null && !CGC.i.uiController.isUiHiden)
				{
					CGC.i.uiController.HideUi(true);
				}
				// If the player is still unprepared more than _changeClipTime (0.4 s by default)
				// after the last play order, playback switches to VP8. That Play resets _timer, so
				// retries are spaced by the same interval.
				if(_timer > _changeClipTime && !_videoPlayer.isPrepared && _videoClip_VP8 != null)
				{
					Debug.Log(string.Format("SplashScreenDisplayer: Too much time since given play order, no video is playing, try to play {0}", _videoClip_VP8.name));
					Play(_videoClip_VP8);
				}
				// Skipping stops the running fade and starts one with zero delay. That fade begins
				// immediately and ends the sequence even for looping clips.
				if (_allowSkip && _totalElapsedTime >= _allowSkipAfter)
				{
					SkipText.gameObject.SetActive(true);
					if (Input.GetKeyDown(_skipButton))
					{
						if (_fadingCoroutine != null)
						{
							StopCoroutine(_fadingCoroutine);
						}
						else
						{
							Debug.Log("FadingCoroutine never started, at this point there should exist started in OnEnable");
						}
						_fadingCoroutine = StartCoroutine(FadeAway(0f, false));
					}
				}
			}
		}

		/// <summary>
		/// Call this before Initialize. Audio is always enabled here, and the skip text starts
		/// hidden.
		/// </summary>
		internal void SetVideoClip(
			VideoClip clip_VP8,
			VideoClip clip_H264,
			AudioClip audioClip,
			bool showSubtitles,
			 int allowSkipAfter = 0)
		{
			_videoClip_VP8 = clip_VP8;
			_videoClip_H264 = clip_H264;
			_audioClip = audioClip;
			_playAudio = true;
			_showSubtitles = showSubtitles;
			SkipText.gameObject.SetActive(false);
			// An allowSkipAfter of 0 leaves _allowSkip and _allowSkipAfter as they were, so an
			// earlier skip setting persists.
			if (allowSkipAfter != 0)
			{
				_allowSkip = true;
				_allowSkipAfter = allowSkipAfter;
			}
			// The skip delay counts from this call.
			_totalElapsedTime = 0f;
		}
	}
}
