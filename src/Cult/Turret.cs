/*
 * Keeps the turret in the neutral cult and shields it with its occupants: each hit goes to the
 * first person inside, and a dead first occupant is removed in place of taking that hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    [Obsolete]
    public class Turret : Building {
        private void Awake(){
            base.Awake();
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.Turret;
           
        }

        // Use this for initialization
        void Start () {
            Cult = Cult.NeutralCult();
                             
        }

        public override void doDamage(IAtackable attacker, bool notFromInteraction = true) {
            // With no one inside, the hit has no effect.
            if (peopleInside.Count > 0) {
                if (!peopleInside[0].IsDead()) {
                    peopleInside[0].doDamage(attacker);
                }
                else {
                    peopleInside.Remove(peopleInside[0]);
                }
            }
        }
    }
}
