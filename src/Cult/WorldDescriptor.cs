/*
 * Shows a shared tooltip near the mouse for this object. Show picks the text: a custom description
 * first, otherwise the person or building type with spaces inserted before capitals. It then
 * places the tooltip, keeps it beside the cursor in LateUpdate and hides it after afterTimeHide
 * seconds. Hide or disabling this object hides it sooner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
public class WorldDescriptor : MonoBehaviour {
        public bool customDescription;
        public string description;
        private GameObject descriptionObject;
        public float afterTime;
        public Text descriptionText;
        public Vector3 mousepos;
        public float afterTimeHide = 5;
        private bool activated;
        private Vector3 lastPosition;
        public float offsetX=25;
        public float offsetY=25;

        private void OnEnable()
        {
            descriptionObject = CGC.i.uiController.worldDescriptor;
        }

        private void LateUpdate()
        {
            if(activated && descriptionObject != null)
            {
                // LateUpdate moves the tooltip after other updates, so it tracks the cursor's
                // final position for the frame.
                descriptionObject.transform.position = Input.mousePosition + new Vector3(offsetX, offsetY);
            }
        }

        void SetDescription()
        {
            OnMapObject onMap = GetComponent<OnMapObject>();
            // Fetched again here in case the UI controller had no tooltip when OnEnable ran.
            if (descriptionObject == null ) { descriptionObject = CGC.i.uiController.worldDescriptor; }
            if (descriptionObject != null)
            {
                if(customDescription)
                {
                    descriptionObject.GetComponentInChildren<Text>().text = description;
                }
                else if(onMap != null)
                {
                    // When the object is neither a person nor a building, the previously shown
                    // text is left in place.
                    if (onMap is PersonObject)
                    {
                        descriptionObject.GetComponentInChildren<Text>().text = Regex.Replace((onMap as PersonObject).PersonType.ToString(), "[A-Z]", " $0");
                    }
                    else if (onMap is Building)
                    {
                        descriptionObject.GetComponentInChildren<Text>().text = Regex.Replace((onMap as Building).BuildingType.ToString(), "[A-Z]", " $0");
                    }
                }
                descriptionObject.transform.position = Input.mousePosition + new Vector3(offsetX, offsetY);
                descriptionObject.SetActive(true);
                activated = true;
                // Each Show starts its own timer, and earlier timers keep running.
                StartCoroutine(hideDescription());
            }
        }

        private void OnDisable()
        {
            if (descriptionObject != null)
            {
                descriptionObject.SetActive(false);
            }
        }

        IEnumerator hideDescription()
        {
            yield return new WaitForSeconds(afterTimeHide);
                // A zero afterTimeHide disables automatic hiding. The timer hides the tooltip
                // without clearing activated.
                if(afterTimeHide != 0)
                    descriptionObject.SetActive(false);
        }

        public void Show()
        {
            SetDescription();
        }

        public void Hide()
        {
            activated = false;
            if (descriptionObject != null)
            {
                descriptionObject.SetActive(false);
            }
        }


    }
}
