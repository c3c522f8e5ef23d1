/*
 * Restores one PersonObject from an ES3File, using keys that all start with the unit's SavingID.
 * It loads the transform and person type first, then the Person, then the targeting and hit-point
 * data, then the action settings, then every action. Last it relinks the promote and approached
 * actions by their list index. Child objects get their SavingID set before their own Load, so
 * their keys sit under the unit's prefix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class PersonLoader11 : IPersonLoader
    {
        public void Load(ES3File reader, PersonObject unit)
        {
            string savingId = unit.SavingID;
            Transform unitTransform = unit.transform;
            // Reads a whole Transform, with the unit's own transform as the default. Only its
            // name, position and rotation are copied below.
            Transform loadedTransform = reader.Load<Transform>($"{savingId}transform", unitTransform);
            unit.name = loadedTransform.name; //This is hack, its because of classes being just structs.
            unitTransform.position = loadedTransform.position;
            unitTransform.rotation = loadedTransform.rotation;
            unit.PersonType = reader.Load<EPersonType>($"{savingId}persontype");
            Person person = unit.person;
            // Nests the Person's keys under the unit, e.g. SavingID "P3" becomes "P3Person".
            person.SavingID = $"{savingId}Person";
            person.Load(reader);

            // The target is saved as a saving-id string and looked up again, so only objects
            // PersonManager can already find are restored as the target.
            OnMapObject target = CGC.i.PersonManager.FindOnMapObjectBySavingId(reader.Load<string>($"{savingId}target"));
            bool orderTargeting = reader.Load<bool>($"{savingId}orderTargeting");
            bool blockAutoTargeting = reader.Load<bool>($"{savingId}blockAutoTargeting");
            Vector3 direction = reader.Load<Vector3>($"{savingId}direction");
            float hp = reader.Load<float>($"{savingId}Hp");
            var customData = new PersonObjectCustomSavedData(target, orderTargeting, blockAutoTargeting, direction, hp);
            unit.LoadCustomData(reader, ref customData);

            ActionSettings actionSettings = unit.actionSettings;
            actionSettings.SavingID = $"{savingId}actionSettings";
            actionSettings.Load(reader);
            if (actionSettings.HasHiddenIdentity)
            {
                unit.ActivateNanoCloak();
            }

            List<ActionBase> actions = unit.MyActions;
            // Every action is loaded in list order, and index i in the key must match the action's
            // index when the game was saved.
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].SavingID = $"{savingId}action{i}";
                actions[i].Load(reader);
            }
            // A value of -1 means no promote action. Any other value indexes MyActions, and the
            // cast throws InvalidCastException if that action is not a PromoteAction.
            int promoteActionId = reader.Load($"{savingId}PromoteActionId", -1);
            if (promoteActionId != -1)
            {
                PromoteAction promoteAction = (PromoteAction)actions[promoteActionId];
                unit.PromoteAction = promoteAction;
            }
            // This is the same index scheme as the promote action, with -1 meaning none.
            int approchedActionId = reader.Load($"{savingId}approachedActionId", -1);
            if (approchedActionId != -1)
            {
                ActionBase approedAction = actions[approchedActionId];
                unit.approachedAction = approedAction;
            }
        }
    }
}
