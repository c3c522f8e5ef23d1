/*
 * Per-person toggles for auto-convert, auto-heal, hidden identity and siege mode, serialized by
 * Unity and saved through SaveGameManager. The auto-cast setters also update the owning person's
 * AIOrder and refresh the matching panel button, so the UI follows the value. CultButton reads the
 * toggles back through CheckIfAutoCastOn. DisableAllValues resets every toggle through the same
 * setters and actions, so their side effects still run.
 */
using Apex.AI;
using Cult.AI;
using System.Collections.Generic;
using UnityEngine;
using ES3Types;

namespace Cult
{   
    [System.Serializable]
    public class ActionSettings : ISavable
    {
        /// <summary>
        /// The owner may be null for AutoConvertOn, which checks it. IsInSiegeMode and
        /// DisableAllValues dereference it without a check.
        /// </summary>
        public ActionSettings(PersonObject personObject)
        {
            _personObject = personObject;
        }
        
        [SerializeField]
        private bool _autoConvertOn;
        public bool AutoConvertOn
        {
            get { return _autoConvertOn; }
            // Only the first AutoConvert button with an action is refreshed, and only while the
            // owner's player has something selected.
            set
            {
                _autoConvertOn = value;
                if(_personObject != null)
                {
                    _personObject.AIOrder = value ? OrderType.AutoConvert : OrderType.None;
                    if (_personObject.Cult.player.IsAnySelected)
                    {
                        foreach (var button in CGC.i.PersonPanelControl.buttons)
                        {
                            if (button.actionType == ActionBase.PossibleActions.AutoConvert && button.MyAction != null)
                            {
                                button.MyAction.setButton(button);
                                break;
                            }
                        }
                    }
                }
            }
        }

        [SerializeField]
        private bool _autoHealOn;
        public bool AutoHealOn
        {
            get { return _autoHealOn; }
            // AIOrder is changed only when the local player's selection is exactly one person
            // whose settings object is this one. The AutoHeal button refresh runs for any
            // selection.
            set
            {
                _autoHealOn = value;
                var squad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
                PersonObject pO = squad.First as PersonObject;
                if (squad.IsSingle && pO != null && pO.actionSettings == this)
                {
                    pO.AIOrder = value ? OrderType.AutoConvert : OrderType.None;
                }
                foreach (var button in CGC.i.PersonPanelControl.buttons)
                {
                    if (button.actionType == ActionBase.PossibleActions.AutoHeal && button.MyAction != null)
                    {
                        button.MyAction.setButton(button);
                        break;
                    }
                }
            }
        }

        [SerializeField]
        private bool _hasHiddenIdentity;
        public bool HasHiddenIdentity
        {
            get
            {
                return _hasHiddenIdentity;
            }
            set
            {
                _hasHiddenIdentity = value;
            }
        }

        [SerializeField]
        private bool _isInSiegeMode;
        public bool IsInSiegeMode
        {
            get => _isInSiegeMode;
            // StateChanged runs on every assignment, including one that keeps the same value.
            set
            {
                _isInSiegeMode = value;
                _personObject.StateChanged();
            }
        }

        private readonly PersonObject _personObject;

        /// <summary>
        /// Reads the type from button.MyAction, so the button must have an action. Only AutoConvert
        /// and AutoHeal can report true.
        /// </summary>
        public bool CheckIfAutoCastOn(CultButton button)
        {
            var autoCastOn = false;
            var buttonType = button.MyAction.actionType;
            if ((buttonType == ActionBase.PossibleActions.AutoConvert && AutoConvertOn)
                || (buttonType == ActionBase.PossibleActions.AutoHeal && AutoHealOn))
            {
                autoCastOn = true;
            }

            return autoCastOn;
        }

        #region savable implementation

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// Save and Load both delegate to SaveGameManager's primitive-field handling, passing this
        /// object as the source or target.
        /// </summary>
        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
        }
        
        #endregion

        /// <summary>
        /// Auto-cast flags go through their setters so the AIOrder and button updates run. Hidden
        /// identity and siege mode are not assigned directly; the person uses the NanoCloak and
        /// CrucifiersWeaponChange actions with a null target instead.
        /// </summary>
        public void DisableAllValues()
        {
            if (AutoConvertOn)
            {
                AutoConvertOn = false;
            }

            if (AutoHealOn)
            {
                AutoHealOn = false;
            }

            if (HasHiddenIdentity)
            {
                _personObject.UseAction(ActionBase.PossibleActions.NanoCloakAction, null);
            }

            if (IsInSiegeMode)
            {
                _personObject.UseAction(ActionBase.PossibleActions.CrucifiersWeaponChangeAction, null);
            }
        }
    }
}
