/*
 * Base for tutorials drawn in UI space: CreateUiPointer makes a pointer and a text panel under a
 * given UI transform and places them at fixed offsets. Its own completion check does nothing, so
 * subclasses supply the condition.
 */
using UnityEngine;

namespace Cult
{
    public class ScreenSpaceTutorial : TutorialJob
    {
        [SerializeField] private Vector3 _uiPointerOffset;
        [SerializeField] private Vector3 _uiTextOffset;

        public Vector3 UiTextOffset => _uiTextOffset;
        
        public Vector3 UiPointerOffset => _uiPointerOffset;

        protected override void CheckIfTutorialDone()
        {
        }

        protected void CreateUiPointer(string myMessage,
            Transform parent,
            TutorialTextWindowController.Type myButtonType,
            Vector3 offset)
        {
            // The pointer and text are created only on the first call and reused afterwards;
            // reused objects keep the parent they were first made under.
            if (_myPointer == null)
            {
                _myPointer = Instantiate(
                    GameFlowController.i.PrefabsManager.UI.tutorialPointerScreenSpace, parent);
            }

            if (_myText == null)
            {
                _myText = Instantiate(GameFlowController.i.PrefabsManager.UI.tutorialPanelScreenSpace, parent);
            }

            // Each object gets the call offset plus its own inspector offset: an offset of (40,
            // -40, 0) plus a pointer offset of (0, 20, 0) puts the pointer at (40, -20, 0) from
            // the parent.
            SetPointerInUiSpace(_myPointer, offset + _uiPointerOffset);
            SetPointerInUiSpace(_myText, offset + _uiTextOffset);

            _myText.GetComponent<TutorialTextWindowController>()
                .Initialize(myMessage, myButtonType);
        }

        private void SetPointerInUiSpace(GameObject pointer, Vector3 offset)
        {
            // The follow component is switched off, so the object is placed only by the
            // parent-local position and unit scale set here.
            pointer.GetComponent<UIObjectFollowCamera>().enabled = false;
            pointer.transform.localPosition = Vector3.zero + offset;
            pointer.transform.localScale = Vector3.one;
            pointer.SetActive(true);
        }
    }
}
