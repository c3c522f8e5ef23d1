/*
 * Registers its virtual camera and itself with CGC on Start, then plays a shake that dies out. The
 * coroutine lowers the Perlin noise amplitude and frequency from 1 toward 0 over lerpTime, in
 * steps of _step seconds. While the shake runs, startScreenshake holds its handle, and IsOn is
 * derived from it. TryToPlayShake starts a shake only when none is running. StopScreenshake
 * cancels the shake and sets both gains to zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Cinemachine;

namespace Cult
{
    public class VirtualCameraScreenshake : MonoBehaviour
    {
        public bool IsOn => startScreenshake != null;
        public bool IsOff => !IsOn;

        #region Zmienne

        private CinemachineVirtualCamera _cinemachineCamera;
        private CinemachineBasicMultiChannelPerlin _cinemachineBasicMultiChannelPerlin;

        private float lerpTime = 1.5f;
        private float _step = 0.1f;

        #endregion

        private void Start()
        {
            ScreenshakeInitialisation();
        }

        private void ScreenshakeInitialisation()
        {
            CGC.i.mainVirtualCamera = GetComponent<CinemachineVirtualCamera>();
            CGC.i.screenshake = this;

            _cinemachineCamera = CGC.i.mainVirtualCamera;
            // Returns a Perlin component used by the coroutine; the camera needs this noise stage.
            _cinemachineBasicMultiChannelPerlin = _cinemachineCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            startScreenshake = StartCoroutine(StartScreenshake());
        }

        [HideInInspector]
        public Coroutine startScreenshake;

        public void TryToPlayShake()
        {
            if (IsOff)
            {
                StopCoroutine(StartScreenshake());
                startScreenshake = StartCoroutine(StartScreenshake());
            }
        }

        public void StopScreenshake()
        {
            if(startScreenshake != null)
            {
                StopCoroutine(startScreenshake);
                startScreenshake = null;
            }

            if (_cinemachineBasicMultiChannelPerlin != null)
            {
                _cinemachineBasicMultiChannelPerlin.m_AmplitudeGain = 0;
                _cinemachineBasicMultiChannelPerlin.m_FrequencyGain = 0;
            }
        }

        private IEnumerator StartScreenshake()
        {
            float counter = 0;
            // With 1.5 and 0.1 this takes about 15 steps, and after step n both gains are 1 −
            // n/15.
            while (counter < lerpTime)
            {
               
                counter += _step;
                _cinemachineBasicMultiChannelPerlin.m_AmplitudeGain = Mathf.Lerp(1, 0, counter/ lerpTime);
                _cinemachineBasicMultiChannelPerlin.m_FrequencyGain = Mathf.Lerp(1, 0, counter/lerpTime);
                yield return new WaitForSeconds(_step);
            }

            // Clearing the handle makes IsOff true, so TryToPlayShake can start a new shake.
            startScreenshake = null;
        }
    }
}
