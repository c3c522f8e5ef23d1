/*
 * Restores one PersonObject from an ES3File, split into steps that share the reader, unit and key
 * prefix stored in fields by Load. Position and direction are read as separate float keys with
 * defaults, so missing keys give zeros and not an error. Unlike a full load of every action, only
 * actions that are referenced load their data: the promote action, the approached action and each
 * action named by a saved cooldown. The cooldown list is rebuilt from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class PersonLoader12 : IPersonLoader
    {
        /// <summary>
        /// Set at the start of each Load and read by every step, so one instance handles one unit
        /// per call.
        /// </summary>
        private ES3File _reader;
        
        private string _savingId;
        private PersonObject _unit;
        
        /// <summary>
        /// The order matters. Person data and custom data must load before the actions, which may
        /// depend on them. The state machine loads with the references (PersonObject.LoadReferences),
        /// once every person is loaded, since a state acts on the persons it refers to.
        /// </summary>
        public void Load(ES3File reader, PersonObject unit)
        {
            _reader = reader;
            _unit = unit;
            _savingId = unit.SavingID;
            
            LoadTransform();
            unit.PersonType = reader.Load<EPersonType>($"{_savingId}persontype");
            LoadPerson();
            LoadCustomData();
            LoadActionSettings();
            LoadActions();
        }

        private void LoadTransform()
        {
            Transform unitTransform = _unit.transform;
            // Defaults apply when a key is missing: the name "DefaultPerson", 0 on each axis, and
            // the identity rotation.
            unitTransform.name = _reader.Load($"{_savingId}name", "DefaultPerson");
            float posX = _reader.Load($"{_savingId}positionX", 0f);
            float posY = _reader.Load($"{_savingId}positionY", 0f);
            float posZ = _reader.Load($"{_savingId}positionZ", 0f);
            unitTransform.position = new Vector3(posX, posY, posZ);
            Quaternion rotation = _reader.Load($"{_savingId}transformRotation", Quaternion.identity);
            unitTransform.rotation = rotation;
        }

        private void LoadPerson()
        {
            Person person = _unit.person;
            person.SavingID = $"{_savingId}Person";
            person.Load(_reader);
        }

        private void LoadCustomData()
        {
            // The target is resolved by saving id, so only objects PersonManager can already find
            // are restored.
            OnMapObject target = CGC.i.PersonManager.FindOnMapObjectBySavingId(_reader.Load<string>($"{_savingId}target"));
            bool orderTargeting = _reader.Load<bool>($"{_savingId}orderTargeting");
            bool blockAutoTargeting = _reader.Load<bool>($"{_savingId}blockAutoTargeting");
            // Missing components default to 0, so with no direction keys the direction is
            // Vector3.zero.
            float dirX = _reader.Load($"{_savingId}directionX", 0f);
            float dirY = _reader.Load($"{_savingId}directionY", 0f);
            float dirZ = _reader.Load($"{_savingId}directionZ", 0f);
            Vector3 direction = new Vector3(dirX, dirY, dirZ);
            float hp = _reader.Load<float>($"{_savingId}Hp");
            var customData = new PersonObjectCustomSavedData(target, orderTargeting, blockAutoTargeting, direction, hp);
            _unit.LoadCustomData(_reader, ref customData);
        }

        private void LoadActionSettings()
        {
            ActionSettings actionSettings = _unit.actionSettings;
            actionSettings.SavingID = $"{_savingId}actionSettings";
            actionSettings.Load(_reader);
            if (actionSettings.HasHiddenIdentity)
            {
                _unit.ActivateNanoCloak();
            }
        }

        private void LoadActions()
        {
            List<ActionBase> actions = _unit.MyActions;
            // Every action gets its key prefix, e.g. "P3action2", but its data is not read here.
            // Only the actions loaded below read theirs.
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].SavingID = $"{_savingId}action{i}";
            }
            // A value of -1 means no promote action. Any other value indexes MyActions, and the
            // cast throws InvalidCastException if that action is not a PromoteAction.
            int promoteActionId = _reader.Load($"{_savingId}PromoteActionId", -1);
            if (promoteActionId != -1)
            {
                PromoteAction promoteAction = (PromoteAction)actions[promoteActionId];
                promoteAction.Load(_reader);
                _unit.PromoteAction = promoteAction;
            }
            int approchedActionId = _reader.Load($"{_savingId}approachedActionId", -1);
            if (approchedActionId != -1)
            {
                ActionBase approedAction = actions[approchedActionId];
                approedAction.Load(_reader);
                _unit.approachedAction = approedAction;
            }
            
            // Runs after the promote and approached actions are relinked.
            LoadCooldowns();
        }

        private void LoadCooldowns()
        {
            // Cleared first so that the cooldowns created below do not add to ones already on the
            // unit.
            _unit.cooldownsList.Clear();
            List<ActionBase> actions = _unit.MyActions;
            // With no count key this is 0, so no cooldowns are restored.
            int cooldownCount = _reader.Load($"{_savingId}cooldowns", 0);
            for (int i = 0; i < cooldownCount; i++)
            {
                string cooldownId = $"{_savingId}cooldown{i}";
                // A missing action key gives -1, and actions[-1] throws
                // ArgumentOutOfRangeException.
                int actionId = _reader.Load($"{cooldownId}action", -1);
                ActionBase action = actions[actionId];
                action.Load(_reader);
                
                // Created without starting, so the saved state loaded next decides its progress.
                // The keys look like "P3cooldown0" followed by a suffix such as "action".
                Cooldown cooldown = action.CreateCooldown(activateCooldownImmediately: false);
                cooldown.SavingID = cooldownId;
                cooldown.Load(_reader);
            }
        }
    }
}
