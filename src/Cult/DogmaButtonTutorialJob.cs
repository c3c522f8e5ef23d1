/*
 * Shows a screen-space pointer and text on the dogma button, and ends the tutorial once the dogma
 * controller's GameObject is active in the hierarchy. When the job is disabled, activate still
 * runs base activation and then finishes at once.
 */
using UnityEngine;

namespace Cult
{
    public class DogmaButtonTutorialJob : ScreenSpaceTutorial
    {
        [SerializeField] private Transform _dogmaButtonTransform;

        public Transform DogmaButtonTransform => _dogmaButtonTransform;

        [SerializeField] private Vector3 _unitPointerRotation;

        public Vector3 UnitPointerRotation => _unitPointerRotation;

        [HideInInspector] public GameObject pointerObjectForEditor;

        public override void activate()
        {
            if (!_jobDisabled)
            {
                // The activated guard keeps a second call from building and placing the UI again.
                if (!activated)
                {
                    CreateUiPointer(GameFlowController.i.translationTool.GetText(message),
                        _dogmaButtonTransform,
                        buttonType,
                        Vector3.zero);
                    // The pointer's local rotation comes from the inspector value and is applied
                    // after CreateUiPointer has made or reused the pointer.
                    _myPointer.transform.localEulerAngles = _unitPointerRotation;


                    base.activate();
                }
            }
            else
            {
                base.activate();
                FinishTutorial();
            }
        }
        
        protected override void CheckIfTutorialDone()
        {
            if (!tutorialCompleted && CGC.i.dogmaController.gameObject.activeInHierarchy)
            {
                FinishTutorial();
            }
        }
    }
}
