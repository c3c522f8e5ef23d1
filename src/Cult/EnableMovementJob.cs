/*
 * Enables or disables movement for a list of map units set in the inspector. Enabling leaves out
 * persons in siege mode, while disabling applies to every non-null unit.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class EnableMovementJob : Job
    {
        /// <summary>
        /// Odin marks the list as required and checks it through the ListOMOValidation member,
        /// showing the error text in the inspector when that check fails.
        /// </summary>
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> units = new List<OnMapObject>();
        public bool disableInstead;

        public override void activate()
        {
            base.activate();
            foreach (OnMapObject item in units)
            {
                if(item!=null)
                {
                    if (disableInstead == true)
                    {
                        item.MapObject.MovementCommander.DisableMovement();
                    }
                    else
                    {
                        // Persons are enabled through their own MovementCommander and only outside
                        // siege mode; other units go through MapObject.MovementCommander with no
                        // siege check.
                        PersonObject person = item as PersonObject;
                        if (person != null)
                        {
                            if (person.actionSettings.IsInSiegeMode == false)
                            {
                                person.MovementCommander.EnableMovement();
                            }
                        }
                        else
                        {
                            item.MapObject.MovementCommander.EnableMovement();
                        }
                    }                    
                }
                
            }

        }
    }
}
