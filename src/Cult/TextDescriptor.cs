/*
 * Shows a title and description in the shared fixed descriptor while the pointer is over this
 * object. Start attaches an EventTrigger whose pointer-enter and pointer-exit entries call the
 * show and hide methods. Set replaces both texts, and because they are read on each enter, a
 * change shows up at the next hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cult
{
    public class TextDescriptor : MonoBehaviour
    {
        public string title;
        public string description;

        // Use this for initialization
        void Start()
        {
            gameObject.AddComponent<EventTrigger>();

            // GetComponent returns the first EventTrigger on the object, which is the one just
            // added unless another was already present.
            EventTrigger trigger = GetComponent<EventTrigger>();
            EventTrigger.Entry entryEnter = new EventTrigger.Entry();
            entryEnter.eventID = EventTriggerType.PointerEnter;
            entryEnter.callback.AddListener((eventData) => { OnMouseEnterTrigger(); });
            trigger.triggers.Add(entryEnter);

            EventTrigger.Entry entryExit = new EventTrigger.Entry();
            entryExit.eventID = EventTriggerType.PointerExit;
            entryExit.callback.AddListener((eventData) => { OnMouseExitTrigger(); });
            trigger.triggers.Add(entryExit);
        }

        public void OnMouseEnterTrigger()
        {
            CGC.i.uiController.SetFixedDescriptor(title, description);
        }

        public void OnMouseExitTrigger()
        {
            CGC.i.uiController.HideFixedDescriptor();
        }

        public void Set(string title, string description)
        {
            this.title = title;
            this.description = description;
        }
    }

}
