/*
 * Remembers the post-processing profile found on Awake so that it can be restored after another
 * profile is swapped in.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cult
{
    public class PostProcessingManager : MonoBehaviour
    {
        [ReadOnly]
        [SerializeField]
        private PostProcessingProfile _defaultPostProcessProfile;

        private PostProcessingBehaviour _postProcessingBehaviour;

        #region Methods

        private void Awake()
        {
            _postProcessingBehaviour = GetComponent<PostProcessingBehaviour>();
            // Captured once, so the default is whichever profile is assigned when this object
            // first wakes.
            _defaultPostProcessProfile = _postProcessingBehaviour.profile;
        }
        internal void RevertToDefaultProfile()
        {
            _postProcessingBehaviour.profile = _defaultPostProcessProfile;
        }
        #endregion Methods
    }
}
