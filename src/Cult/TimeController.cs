/*
 * Eases Unity's global Time.timeScale toward a requested scale each frame. Pause forces 0 and a
 * cutscene forces 1. Otherwise, Update blends the current scale toward _requestedTimeScale. The
 * public methods change only the requested scale and the pause and slow-motion flags; starting and
 * stopping slow motion also raise events and play sounds.
 */
using System;
using UnityEngine;

namespace Cult
{
    public class TimeController : MonoBehaviour
    {
        /// <summary>
        /// Multiplying unscaledDeltaTime by 60 makes progress equal TimeChangeSpeed on a 60 fps
        /// frame, and proportionally larger on slower frames.
        /// </summary>
        private const float NORMALIZE_TO_60_FPS = 60f;

        private float _requestedTimeScale = 1f;

        private float TimeChangeSpeed
        {
            get { return GameFlowController.i.GameMechanicsParameters.timePeriods.timeChangeSpeed; }
        }

        private float SlowMotionTimeScale
        {
            get { return GameFlowController.i.GameMechanicsParameters.timePeriods.slowMotionTimeScale; }
        }

        private bool IsNormalTimeForced
        {
            get { return LevelBuilding.CutsceneController.instance.duringCutscene; }
        }

        public bool IsPaused { get; set; }
        public bool IsInSlowMotion { get; set; }

        public event Action OnSlowmotionStarted;
        public event Action OnSlowmotionStopped;

        void Awake()
        {
            CGC.i.timeController = this;
        }

        void Update()
        {

            if (IsPaused)
            {
                Time.timeScale = 0f;
            }
            else if (IsNormalTimeForced)
            {
                Time.timeScale = 1f;
            }
            else if (Mathf.Abs(Time.timeScale - this._requestedTimeScale) > float.Epsilon)
            {
                // Unscaled time is used because the scaled delta shrinks as the scale itself
                // drops.
                float progress = this.TimeChangeSpeed * Time.unscaledDeltaTime * NORMALIZE_TO_60_FPS;

                // This is a weighted average of the current and target scales. For current 1,
                // target 0.2 and progress 0.5: (1 + 0.1) / 1.5 ≈ 0.733, getting closer each frame.
                Time.timeScale = (Time.timeScale + this._requestedTimeScale * progress) / (1 + progress);
            }
        }

        public void PauseTime()
        {
            // Set at once so the pause takes effect without waiting for Update.
            Time.timeScale = 0f;
            _requestedTimeScale = 0f;
            IsPaused = true;
        }

        public void UnPauseTime()
        {
            // Resuming during slow motion returns to the slow scale rather than to normal speed.
            if (IsInSlowMotion)
            {
                _requestedTimeScale = GameFlowController.i.GameMechanicsParameters.timePeriods.slowMotionTimeScale;
                IsPaused = false;
            }
            else
            {
                ResetTimeScale();
            }
        }


        public void StartSlowMotion()
        {
            // Ignored while paused or during a cutscene, so no event or sound fires then.
            if (!IsPaused && !LevelBuilding.CutsceneController.instance.duringCutscene)
            {
                IsInSlowMotion = true;
                _requestedTimeScale = SlowMotionTimeScale;
                OnSlowmotionStarted?.Invoke();
                AudioController.AudioSfxStartSlowMotion();
            }
        }

        public void StopSlowMotion()
        {
            // While paused this does nothing and slow motion stays on; a later UnPauseTime then
            // resumes at the slow scale.
            if (!IsPaused)
                ForceResetSlowMotion();
        }

        private void ForceResetSlowMotion()
        {
            // Cleared before ResetTimeScale runs, so that call does not re-enter StopSlowMotion.
            IsInSlowMotion = false;
            ResetTimeScale();
            OnSlowmotionStopped?.Invoke();
            AudioController.AudioSfxStopSlowMotion();
        }

        public void ResetTimeScale()
        {
            // This goes through StopSlowMotion, so if the game is paused, the slow-motion flag
            // stays set even though the pause is cleared and the target becomes 1.
            if (IsInSlowMotion)
            {
                StopSlowMotion();
            }
            _requestedTimeScale = 1f;
            IsPaused = false;
        }

        /// <summary>
        /// Unlike ResetTimeScale, this ends slow motion even while paused.
        /// </summary>
        internal void ForceResetTimeScale()
        {
            if (IsInSlowMotion)
            {
                ForceResetSlowMotion();
            }

            _requestedTimeScale = 1f;
            IsPaused = false;
        }

        public void IncreaseTimeScale()
        {
            // The requested scale has no upper bound.
            this._requestedTimeScale += 0.1f;
            IsPaused = false;
        }

        public void DecreaseTimeScale()
        {
            // Clamped at zero, and reaching zero pauses: 0.1 minus 0.1 gives 0, and IsPaused
            // becomes true.
            this._requestedTimeScale = Mathf.Max(this._requestedTimeScale - 0.1f, 0);
            if(this._requestedTimeScale < float.Epsilon)
            {
                IsPaused = true;
            }
        }
    }
}
