/*
 * Drives one UI card for a single person type. It listens to PersonManager events for selection,
 * death, promotion and cult change, keeps the matching PersonObjects of the local player's cult in
 * peopleList, and sums their health and faith into two fill bars. Initialize must run first: it
 * resolves the managers, sets the type and the story flag, and only then subscribes. Each added
 * person's health and faith events feed changes straight into the running totals, so the totals
 * stay right only while every add is matched by a remove. The story variant follows one story
 * person matched by descriptor and swaps what single and double clicks do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class MinionInfo : MonoBehaviour
	{
        /// <summary>
        /// Shown together with the count text only when more than one person is on the card.
        /// </summary>
        [SerializeField] private GameObject _stackedFrame;
        /// <summary>
        /// Filled with the ratio of summed current health to summed maximum health of everyone in
        /// peopleList.
        /// </summary>
        [SerializeField] private Image _healthBar;
        /// <summary>
        /// Optional: SetFaithBar checks it for null, while the health bar has no such check.
        /// </summary>
        [SerializeField] private Image _faithBar;
        [SerializeField] private Image _portrait;
        [SerializeField] private Text _countText;
        [SerializeField] private Text _shortDescription;
        /// <summary>
        /// Looked up from the prefab descriptors by type in Initialize; it supplies the portrait
        /// and the type passed to the selection calls on click.
        /// </summary>
        internal PersonTypeDescriptor personDescriptor;
        /// <summary>
        /// Persons currently on the card. TryToAdd keeps entries unique and limited to the local
        /// player's cult.
        /// </summary>
        internal List<PersonObject> peopleList = new List<PersonObject>();
        internal Transform effectsMask;        
        private PersonManager _personManager;
        private ListVisualizer _listVisualizer;
        private EPersonType _type;
        /// <summary>
        /// Running sums over peopleList. ChangeTotalStats adds or subtracts one person's values,
        /// and SetTotalStats overwrites them with a single person's values on story cards.
        /// </summary>
        private float _maxTotalHealth;
        private float _maxTotalFaith;
        private float _currentTotalHealth;
        private float _currentTotalFaith;
        /// <summary>
        /// CGC.time of the previous click. Clicked compares against it to tell double clicks from
        /// single ones.
        /// </summary>
        private float _lastClick;
        /// <summary>
        /// Handle of the pending description delay; it is cleared when the delay ends or
        /// HideDescription stops it.
        /// </summary>
        private Coroutine showDescriptionCor;
        /// <summary>
        /// Chooses the story behaviour in RegisterEvents, AddPerson and the click handlers. It must
        /// be set before RegisterEvents runs.
        /// </summary>
        private bool _isStoryMinionInfo = false;

        internal EPersonType Type
        {
            get
            {
                return _type;
            }
        }

        internal int PeopleCount
        {
            get
            {
                return peopleList.Count;
            }
        }

        /// <summary>
        /// The card starts hidden and appears only once AddPerson accepts someone.
        /// _isStoryMinionInfo is assigned before RegisterEvents because that method branches on it.
        /// </summary>
        internal void Initialize(EPersonType personType, bool isStoryMinionInfo = false)
        {
            _listVisualizer = CGC.i.ListVisualizer;
            _personManager = CGC.i.PersonManager;
            _type = personType;
            HideMe();
            _isStoryMinionInfo = isStoryMinionInfo;
            RegisterEvents();
            // A type with no descriptor leaves the portrait unchanged. The click handlers still
            // read personDescriptor.type.
            personDescriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(_type);
            if(personDescriptor != null)
            {
                _portrait.sprite = personDescriptor.face;                
            }            
        }

        /// <summary>
        /// Normal cards follow deselection, promotion and leaving the cult. Story cards listen only
        /// for cult changes that bring their story person in. Both kinds react to selection and
        /// death.
        /// </summary>
        private void RegisterEvents()
        {
            if(!_isStoryMinionInfo)
            {
                _personManager.RegisterOnPersonDeselected(OnPersonDeselected);
                _personManager.RegisterOnPersonPromote(MovePersonOnPromote);                
                _personManager.RegisterOnPersonCultChange(RemovePersonOnCultChange);
            }
            else
            {
                _personManager.RegisterOnPersonCultChange(ShowStoryPersonOnCultChange);
            }
            _personManager.RegisterOnPersonSelected(OnPersonSelected);
            _personManager.RegisterOnPersonDeath(OnPersonDeath);
        }

        private void OnPersonDeath(PersonObject pObj)
        {
            if (ValidateType(pObj.PersonType))
            {
                // Prophets and persons who can resurrect stay in the list with their stat
                // subscriptions; the card is only hidden. A prophet's OnResurrect, hooked in
                // AddPerson, shows it again.
                if (pObj.IsProphet || pObj.canResurrect)
                {
                    HideMe();
                }
                else
                {
                    RemovePerson(pObj);
                }
            }
        }

        private void OnPersonSelected(PersonObject pObj)
        {
            if(ValidateType(pObj.PersonType))
            {
                AddPerson(pObj);
            }
        }

        private void OnPersonDeselected(PersonObject pObj)
        {
            if(ValidateType(pObj.PersonType))
            {
                RemovePerson(pObj);
            }
        }

        /// <summary>
        /// Nothing happens when TryToAdd refuses the person, whether as a duplicate or as someone
        /// from another cult, so repeated selection events cannot count a person twice.
        /// </summary>
        private void AddPerson(PersonObject pObj)
        {
            if(TryToAdd(pObj))
            {
                pObj.minionInfo = this;

                // A story card shows a single person, so its totals are replaced rather than
                // summed.
                if(_isStoryMinionInfo)
                {
                    SetTotalStats(pObj);
                }
                else
                {
                    ChangeTotalStats(pObj, true);
                }

                // Health and faith changes arrive as amounts that are added onto the totals.
                // Example: totals of 50/90 health and a change of -10 give 40/90, a fill of about
                // 0.44.
                pObj.RegisterOnHealthChange(ChangeCurrentTotalHealth);
                pObj.RegisterOnFaithChange(ChangeCurrentTotalFaith);

                if (pObj.IsProphet)
                {
                    pObj.OnResurrect += ShowMe;
                }

                SetCounter();
                ShowMe();
            }
        }

        /// <summary>
        /// Reverses AddPerson. Example: persons at 30/50 and 20/40 health give totals of 50/90;
        /// removing the first subtracts its values and leaves 20/40, a fill of 0.5.
        /// </summary>
        private void RemovePerson(PersonObject pObj)
        {
            if(TryToRemove(pObj))
            {
                pObj.UnregisterOnHealthChange(ChangeCurrentTotalHealth);
                pObj.UnregisterOnFaithChange(ChangeCurrentTotalFaith);
                ChangeTotalStats(pObj, false);
                SetCounter();
                // An empty card is hidden instead of showing bars computed from zero totals.
                if (PeopleCount == 0)
                {
                    HideMe();
                }
            }
        }

        /// <summary>
        /// Checks list membership rather than type, so it acts on the card the person was on. It
        /// then hands the person to the card that ListVisualizer returns for the person's current
        /// PersonType.
        /// </summary>
        private void MovePersonOnPromote(PersonObject pObj)
        {
            if(PeopleListContains(pObj))
            {
                RemovePerson(pObj);
                MinionInfo minionInfo =  _listVisualizer.GetMinionInfoOfType(pObj.PersonType);
                // AddPerson on the target card skips the type check, so the move succeeds whenever
                // the person is in the local player's cult.
                minionInfo.AddPerson(pObj);
            }
        }

        private void ShowStoryPersonOnCultChange(PersonObject pObj)
        {
            // Matches by descriptor reference, not by type. AddPerson still rejects the person
            // unless they are in the local player's cult.
            if(pObj.DescriptorOfThisObject == personDescriptor)
            {
                AddPerson(pObj);
            }
        }

        private void RemovePersonOnCultChange(PersonObject pObj)
        {
            // Only persons of this card's type who now belong to a cult other than the local
            // player's are dropped.
            if(ValidateType(pObj.PersonType) && pObj.Cult != CGC.i.PlayersControler.localPlayer.Cult)
            {
                RemovePerson(pObj);
            }
        }

        private void OnStoryPersonCultChange(PersonObject pObj)
        {
            if(ValidateType(pObj.PersonType))
            {
                if(pObj.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                {
                    AddPerson(pObj);
                }
                else
                {
                    RemovePerson(pObj);
                }
            }
        }

        private void ChangeTotalStats(PersonObject pObj, bool add)
        {
            // Sign multiplier, so one routine both adds a person's stats (+1) and removes them
            // (-1).
            int i = add ? 1 : -1;
            ChangeCurrentTotalHealth(pObj.Hp * i);
            ChangeCurrentTotalFaith(pObj.ContainingFaith * i);
            ChangeMaxTotalHealth(pObj.MaxHp * i);
            ChangeMaxTotalFaith(pObj.personStats.MaxFaith * i);
        }

        private void SetTotalStats(PersonObject pObj)
        {
            _currentTotalHealth = pObj.Hp;
            _maxTotalHealth = pObj.MaxHp;
            SetHealthBar();
            _currentTotalFaith = pObj.ContainingFaith;
            _maxTotalFaith = pObj.MaxContainingFaith;
            SetFaithBar();
        }

        private void ChangeCurrentTotalHealth(float healthChange)
        {
            _currentTotalHealth += healthChange;
            SetHealthBar();
        }

        private void ChangeMaxTotalHealth(float healthChange)
        {
            _maxTotalHealth += healthChange;
            SetHealthBar();
        }

        private void ChangeCurrentTotalFaith(float faithChange)
        {
            _currentTotalFaith += faithChange;
            SetFaithBar();
        }

        private void ChangeMaxTotalFaith(float faithChange)
        {
            _maxTotalFaith += faithChange;
            SetFaithBar();
        }

        private bool ValidateType(EPersonType personType)
        {
            return _type == personType;
        }

        /// <summary>
        /// A single person shows no number or stack frame; only two or more do.
        /// </summary>
        private void SetCounter()
        {           
            if (peopleList.Count > 1)
            {
                _countText.text = peopleList.Count.ToString();
                _countText.gameObject.SetActive(true);
                _stackedFrame.SetActive(true);
            }
            else
            {
                _countText.gameObject.SetActive(false);
                _stackedFrame.SetActive(false);
            }
        }

        private void SetHealthBar()
        {
            _healthBar.fillAmount = _currentTotalHealth / _maxTotalHealth;
        }
        private void SetFaithBar()
        {
            if (_faithBar != null)
            {
                _faithBar.fillAmount = _currentTotalFaith / _maxTotalFaith;
            }
        }

        /// <summary>
        /// Starts a 0.7 second timer whose handle lets HideDescription cancel it if the pointer
        /// leaves before the timer ends.
        /// </summary>
        public void ShowDescription()
        {
            showDescriptionCor = StartCoroutine(ShowDescriptionAfterTime());
        }

        private IEnumerator ShowDescriptionAfterTime()
        {
            yield return new WaitForSeconds(0.7f);
            showDescriptionCor = null;
        }

        public void HideDescription()
        {
            if (showDescriptionCor != null)
            {
                StopCoroutine(showDescriptionCor);
            }
            showDescriptionCor = null;   
        }

        /// <summary>
        /// Example: with a maximum interval of 0.3 s, clicks at 10.0 and 10.2 count as a double
        /// click. _lastClick is updated after either branch, so a third quick click also counts as
        /// a double.
        /// </summary>
        public void Clicked()
        {
            if(CGC.time - _lastClick < GameFlowController.i.GameMechanicsParameters.timePeriods.maxDoubleClickInterval)
            {
                DoubleClick();
            }
            else
            {
                SingleClick();
            }
            _lastClick = CGC.time;
        }

        /// <summary>
        /// Story card: selects a squad made of its people. Normal card with the modify-members
        /// shortcut held: removes this type from the squad. Otherwise: picks this type as dominant
        /// in the selected squad.
        /// </summary>
        private void SingleClick()
        {
            if(_isStoryMinionInfo)
            {
                Squad squad = CreateSquadFromPeopleList();
                CGC.i.SquadManager.ChooseSpecificSquad(squad);
            }
            else if (CGC.i.KeyShortcutsManager.shortcuts.modifySquadMembers.GetKey())
            {
                CGC.i.PlayersControler.localPlayer.DeselectUnitsFromSquad(personDescriptor.type);
            }
            else
            {
                CGC.i.PlayersControler.localPlayer.SelectedSquad.SelectDominant(personDescriptor.type);
            }
        }

        /// <summary>
        /// Mirror of SingleClick. A normal card turns its people into a new chosen squad, and a
        /// story card selects the dominant type.
        /// </summary>
        private void DoubleClick()
        {
            if (_isStoryMinionInfo)
            {                
                CGC.i.PlayersControler.localPlayer.SelectedSquad.SelectDominant(personDescriptor.type);
            }
            else
            {
                Squad squad = CreateSquadFromPeopleList();
                CGC.i.SquadManager.ChooseSpecificSquad(squad);
            }
        }

        private Squad CreateSquadFromPeopleList()
        {
            // The squad belongs to the local player's cult, the same cult TryToAdd requires of
            // everyone in peopleList.
            Squad squad = new Squad(CGC.i.PlayersControler.localPlayer.Cult);
            foreach (PersonObject pObj in peopleList)
            {
                squad.TryToAdd(pObj, null, true);
            }
            return squad;
        }

        /// <summary>
        /// Checks the current state first, so repeated hide or show calls do not toggle SetActive
        /// again.
        /// </summary>
        private void HideMe()
        {
            if(gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
        }

        private void ShowMe()
        {
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Besides removing the given person, this clears entries that compare equal to null, such
        /// as destroyed Unity objects, so PeopleCount and the counter ignore them.
        /// </summary>
        private bool TryToRemove(PersonObject pObj)
        {
            bool removed = false;
            if(PeopleListContains(pObj))
            {
                peopleList.Remove(pObj);
                peopleList.RemoveAll(x => x == null);
                removed = true;
            }
            return removed;
        }

        private bool TryToAdd(PersonObject pObj)
        {
            bool added = false;
            // Both conditions are needed: no duplicates, and only members of the local player's
            // cult.
            if(!PeopleListContains(pObj) && pObj.Cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                peopleList.Add(pObj);
                added = true;
            }
            return added;
        }

        private bool PeopleListContains(PersonObject pObj)
        {
            return peopleList.Contains(pObj);
        }

        /// <summary>
        /// Drops destroyed entries and activates the card before adding the story person, so a
        /// story card can be filled directly without a selection event.
        /// </summary>
        public void InitializeStoryPerson(PersonObject personObject)
        {
            peopleList.RemoveAll(x => x == null);
            gameObject.SetActive(true);
            AddPerson(personObject);
        }
    }
}
