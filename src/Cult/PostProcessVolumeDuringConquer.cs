/*
 * Moves a post-processing volume into view while the nearest building is being converted, and out
 * again when conversion stops. The NearestBuilding setter keeps this component subscribed only to
 * the current building's conversion events. When conversion starts, the volume's profile is
 * switched to the player or enemy profile according to the converting cult's faction. If the
 * mechanic is enabled, a coroutine then slides the object's height from 200 down to 0. When
 * conversion stops, the height snaps straight back to 200.
 */
using System.Collections;
using EasyButtons;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Cult
{
    public class PostProcessVolumeDuringConquer : AdjustToPlayerColorHandler
    {
        [SerializeField] private float lerpTime = 5f;
        [SerializeField] private float step = 0.1f;
        
        private PostProcessProfile _postProcessProfilePlayer;
        private PostProcessProfile _postProcessProfileEnemy;
        private Coroutine _lerpCoroutine;

        private PostProcessVolume _postProcessVolume;
        private PostProcessProfile _postProcessProfile;
        
        private const float VOLUME_OUT_OF_CAMERA = 200f;
        private const float VOLUME_IN_CAMERA = 0f;

        internal override void Start()
        {
            base.Start();
            
            InitialisePostprocessingStack();
        }

        /// <summary>
        /// Unsubscribes from the previous building before storing the new one, so a building that
        /// is no longer nearest stops driving this volume; assigning null just clears the
        /// subscription.
        /// </summary>
        public override Building NearestBuilding
        {
            set
            {
                if (_nearestBuilding != null)
                {
                    _nearestBuilding.OnConversionStarted -= ChangePostprocessVolumeStart;
                    _nearestBuilding.OnConversionStopped -= ChangePostprocessVolumeStop;
                }

                _nearestBuilding = value;
                if (_nearestBuilding != null)
                {
                    _nearestBuilding.OnConversionStarted += ChangePostprocessVolumeStart;
                    _nearestBuilding.OnConversionStopped += ChangePostprocessVolumeStop;
                }
            }
        }

        private void ChangePostprocessVolumeStart(Cult newCult)
        {
            // A null cult keeps the current profile but still starts the slide.
            if (newCult != null)
            {
                if (newCult.IsLocalPlayerFaction)
                {
                    PlayerPostprocessProfile();
                }
                else
                {
                    EnemyPostprocessProfile();
                }
            }
            
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.enablePostProcessEffectDuringConquer == true)
            {
                // The coroutine handle is kept only here; if the mechanic is disabled it stays
                // null and the stop handler skips stopping it.
                _lerpCoroutine = StartCoroutine(LerpYPosition(VOLUME_OUT_OF_CAMERA, VOLUME_IN_CAMERA));
            }
        }
        
        private void ChangePostprocessVolumeStop()
        {
            Vector3 currentRotation = transform.position;
            if (_lerpCoroutine != null)
            {
                StopCoroutine(_lerpCoroutine);
                _lerpCoroutine = null;
            }
            // Height is forced to the out-of-camera value whether or not a slide was running,
            // keeping x and z.
            transform.position = new Vector3(currentRotation.x, VOLUME_OUT_OF_CAMERA, currentRotation.z);
        }
        
        /// <summary>
        /// Counter advances before the lerp, so the first frame is already one step in: with
        /// lerpTime 5 and step 0.1, the 50 steps go 200 → 196 → … → 0, about 0.1 s apart.
        /// Mathf.Lerp clamps t to 0..1, so float drift in counter cannot push the height past end.
        /// </summary>
        private IEnumerator LerpYPosition(float start, float end)
        {
            float counter = 0f;
            while (counter < lerpTime)
            {
                counter += step;

                Vector3 position = transform.position;
                transform.position = new Vector3(position.x, Mathf.Lerp(start, end, counter / lerpTime) , position.z);
                yield return new WaitForSeconds(step);
            }
        }
       
        private void InitialisePostprocessingStack()
        {
            PostProcessProfiles postProcessProfiles = GameFlowController.i.PrefabsManager.postProcessProfiles;
            _postProcessProfilePlayer = postProcessProfiles.postProcessProfilePlayer;
            _postProcessProfileEnemy = postProcessProfiles.postProcessProfileEnemy;
            _postProcessVolume = GetComponent<PostProcessVolume>();
        }

        private void PlayerPostprocessProfile()
        {
            _postProcessVolume.profile = _postProcessProfilePlayer;
        }

        private void EnemyPostprocessProfile()
        {
            _postProcessVolume.profile = _postProcessProfileEnemy;
        }
    }
}
