/*
 * Waits for the TutorialJob on _neededTutorialObject to become activated. On a later check it
 * activates once that tutorial is completed, and it calls activate() only once.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class TutorialSucceededTrigger : Trigger
    {
        bool _canBeActivated;
        bool _hasAlreadyActivated;
        TutorialJob _neededTutorial;
        /// <summary>
        /// Resolved lazily from the serialized object on first access and then cached. Both callers
        /// check _neededTutorialObject for null before reading it.
        /// </summary>
        TutorialJob NeededTutorial
        {
            get
            {
                if (_neededTutorial == null)
                {
                    _neededTutorial = _neededTutorialObject.GetComponent<TutorialJob>();
                }
                return _neededTutorial;
            }
        }
        [Required, SerializeField]
        GameObject _neededTutorialObject;
        public override void activationCheck()
        {
            
            if (!_canBeActivated)
            {
                if (_neededTutorialObject != null && NeededTutorial.activated)
                {
                    _canBeActivated = true;
                }
            }
            else
            {
                if (_neededTutorialObject != null && !_hasAlreadyActivated && NeededTutorial.tutorialCompleted)
                {
                    // Set before activate(), so later checks skip this branch even while the
                    // tutorial stays completed.
                    _hasAlreadyActivated = true;
                    activate();
                }
            }
        }
    }
}
