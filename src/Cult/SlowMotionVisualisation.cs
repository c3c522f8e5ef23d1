/*
 * Shows a slow-motion effect by following the time controller's start and stop events. Starting
 * enables and plays the particle system and slides a volume object's local height from 3 down to
 * 0. Stopping disables and stops the particles and slides the height back from 0 to 3. Each
 * handler stops the other handler's last slide before starting its own.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class SlowMotionVisualisation : MonoBehaviour
    {
        [SerializeField] private float lerpTime = 5f;
        [SerializeField] private float step = 0.1f;
        [SerializeField] private GameObject _slowmotionVolume;

        private ParticleSystem _slowMotionParticles;
        private ParticleSystemRenderer _slowMotionParticleRenderer;
        private Coroutine _startLerpCoroutine;
        private Coroutine _stopLerpCoroutine;
        
        
        private void Start ()
        {
            _slowMotionParticles = GetComponent<ParticleSystem>();
            _slowMotionParticleRenderer = GetComponent<ParticleSystemRenderer>();
            
            CGC.i.timeController.OnSlowmotionStarted += SlowMotionVisualisationStart;
            CGC.i.timeController.OnSlowmotionStopped += SlowMotionVisualisationStop;
        }
        
        private void SlowMotionVisualisationStart()
        {
            _slowMotionParticleRenderer.enabled = true;
            _slowMotionParticles.Play();
            
            if (_stopLerpCoroutine != null)
            {
                StopCoroutine(_stopLerpCoroutine);
            }
            
            // Always restarts from height 3 rather than the current height, so a start during an
            // unfinished stop slide jumps back to 3.
            _startLerpCoroutine = StartCoroutine(StartLerpYPosition(3f, 0f));
        }
        
        private void SlowMotionVisualisationStop()
        {
            _slowMotionParticleRenderer.enabled = false;
            _slowMotionParticles.Stop();
            
            if (_startLerpCoroutine != null)
            {
                StopCoroutine(_startLerpCoroutine);
            }
            
            _stopLerpCoroutine = StartCoroutine(StopLerpYPosition(0f, 3f));
        }
        
        /// <summary>
        /// With lerpTime 5 and step 0.1, 50 steps move the height 3 → 2.94 → … → 0. WaitForSeconds
        /// counts scaled time, so if slow motion lowers Time.timeScale, each step lasts longer in
        /// real time.
        /// </summary>
        private IEnumerator StartLerpYPosition(float start, float end)
        {
            float counter = 0f;
            while (counter < lerpTime)
            {
                counter += step;

                Vector3 position = _slowmotionVolume.transform.localPosition;
                _slowmotionVolume.transform.localPosition = new Vector3(position.x, Mathf.Lerp(start, end, counter / lerpTime), position.z);
                yield return new WaitForSeconds(step);
            }
        }

        private IEnumerator StopLerpYPosition(float start, float end)
        {
            float counter = 0f;
            while (counter < lerpTime)
            {
                counter += step;

                Vector3 position = _slowmotionVolume.transform.localPosition;
                _slowmotionVolume.transform.localPosition = new Vector3(position.x, Mathf.Lerp(start, end, counter / lerpTime), position.z);
                yield return new WaitForSeconds(step);
            }
        }
    }
}
