/*
 * Shows a building's attached-people count as "count/max" on a TextMeshPro label, refreshed every
 * frame and turned red when the building is full. The object deactivates itself in Awake, so Start
 * only runs once something enables it. Start then waits for the UI controller and moves the label
 * under its world-info container.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class BuildingPeopleCounter : MonoBehaviour
    {
        public TextMeshPro text;
        public Building myBuilding;
        public float offsetY = 5;
        public Color color = Color.white;
        private string type = string.Empty;

        private void Awake()
        {
            gameObject.SetActive(false);
            text = GetComponent<TextMeshPro>();
            UpdateScreenPosition();
        }

        private IEnumerator Start()
        {
            // Polls each frame until the UI controller exists, since the new parent comes from it.
            while (CGC.i.uiController == null)
            {
                yield return null;
            }
            transform.SetParent(CGC.i.uiController.additionalWorldInfo);
        }

        private void Update()
        {
            if (myBuilding != null)
            {
                SetPeopleText(myBuilding.attachedPeople.Count, myBuilding.maxAttachedPeople);
            }
        }

        public void SetPeopleText(int count, int max)
        {
            // Resolved once, and only Temple and Mine get a label; for other types it stays empty
            // and is checked again on each call.
            if (type.Length == 0 && myBuilding != null)
            {
                switch (myBuilding.BuildingType)
                {
                    case BuildingTypeDescriptor.TypesOfBuildings.Temple:
                        type = "Prayers";
                        break;
                    case BuildingTypeDescriptor.TypesOfBuildings.Mine:
                        type = "Hackers";
                        break;
                }
            }
            // For example, 5 of 5 people shows "5/5" in red; below capacity the label uses the
            // configured color.
            if (count == max)
            {
                text.text = count + "/" + max;
                text.color = Color.red;
            }
            else
            {
                text.text = count + "/" + max;
                text.color = color;
            }
        }

        private void UpdateScreenPosition()
        {
            if (myBuilding != null && CGC.i.PersonManager != null && CGC.i.PersonManager.MainCam != null)
            {
                // The point offsetY units above the building is converted to screen coordinates
                // with the main camera.
                transform.position = CGC.i.mainCamera.WorldToScreenPoint(myBuilding.transform.position + new Vector3(0, offsetY));
            }
        }
    }
}
