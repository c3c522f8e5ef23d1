/*
 * A UI rectangle that registers itself with UIAllBlockingElements.instance at Start and reports
 * its RectTransform size for hit tests.
 */
using UnityEngine;

namespace Cult
{
    public class UIBlockingElement : MonoBehaviour
    {

        RectTransform rct;
        public float width, height;

        UIBlockingElement element;
        // Update is called once per frame
        void Update()
        {
            width = rct.rect.width;
            height = rct.rect.height;
        }

        // Use this for initialization
        void Start()
        {
            element = this;
            // Needs UIAllBlockingElements.Awake to have run already. Registration happens before
            // rct is assigned.
            UIAllBlockingElements.instance.addElement(element);
            rct = GetComponent<RectTransform>();
        }

        public float getWidth()
        {
            return this.rct.rect.width;
        }

        public float getHeight()
        {
            return this.rct.rect.height;
        }
    }
}
