/*
 * Shows one person type in a UI entry. Init loads the type's miniature icon and empties
 * peopleList. While the entry is enabled, a coroutine refreshes the count label every 0.1 s and
 * prunes the list. Clicking moves the camera to the first listed person, then selects either the
 * whole list as one squad or the single person.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class TypeInfo : MonoBehaviour
    {
        public Image face;
        public Text typeText;
        public Text beingUpgradedText;
        public List<OnMapObject> peopleList;

        public int beingUpgradedCount = 0;

        public EPersonType type;
        private PersonTypeDescriptor _personDescriptor;

        private Coroutine UpdateCor;

        public void Init()
        {
            peopleList = new List<OnMapObject>();

            // Stays null when the type has no descriptor. In that case the sprite is left as it
            // was, and UpdateVals never writes the label.
            _personDescriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(type);
            if (_personDescriptor != null)
            {
                face.sprite = _personDescriptor.miniatureIcon;
            }
        }

        private IEnumerator UpdateVals()
        {
            while (true)
            {
                if(_personDescriptor != null)
                {
                    typeText.text = peopleList.Count.ToString();
                }

                UpdateGroup();

                yield return new WaitForSeconds(0.1f);
            }
        }

        void OnEnable()
        {
            // Each capital letter gets a space in front of it, so with 3 people and a value named
            // AbcDef the label reads "3  Abc Defs". StartCoroutine runs UpdateVals up to its first
            // yield at once, so when a descriptor exists this text is replaced by the bare count
            // in the same call.
            typeText.text = $"{peopleList.Count} {Regex.Replace(type.ToString(), "[A-Z]", " $0")}s";

            UpdateCor = StartCoroutine(UpdateVals());
        }

        void OnDisable()
        {
            StopCoroutine(UpdateCor);
        }

        public void Click()
        {
            if (peopleList.Count > 0 && peopleList[0] != null)
            {
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(peopleList[0].gameObject);
            }

            if (peopleList.Count > 1)
            {
                // Two or more people are wrapped in a fresh squad of the local cult, so the whole
                // group is selected together.
                Squad mySquad = new Squad(CGC.i.PlayersControler.localPlayer.Cult);
                foreach (var item in peopleList)
                {
                    mySquad.TryToAdd(item, null, true);
                }
                CGC.i.SquadManager.ChooseSpecificSquad(mySquad);
            }
            else if(peopleList.Count == 1)
            {
                CGC.i.PlayersControler.localPlayer.TryToSelect(peopleList[0]);
            }
        }

        public void UpdateGroup()
        {
            // Drops destroyed entries and people who left the local player's cult or changed type.
            // Each remaining entry is expected to carry a PersonObject.
            peopleList.RemoveAll(x => x == null || x.GetComponent<PersonObject>().Cult != CGC.i.PlayersControler.localPlayer.Cult || x.GetComponent<PersonObject>().PersonType != type);
        }
    }
}
