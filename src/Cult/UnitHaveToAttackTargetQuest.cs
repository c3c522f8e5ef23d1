/*
 * The quest is realized when the subject person is fighting one of the targets, or when every
 * target is destroyed or dead.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitHaveToAttackTargetQuest : Quest
    {
        public OnMapObject subject;

        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error), Required]
        public List<OnMapObject> targets;
        
        private bool AreAllTargetsDead
        {
            get
            {
                // An empty list counts as all dead, because zero matches equals zero targets.
                return targets.FindAll(x => x == null || x.IsDead()).Count == targets.Count;
            }
        }
        
        public override bool IsRealized()
        {
            var attacker = subject as PersonObject;
            
            // && binds before ||, so a subject that is not a person can still realize the quest
            // through dead targets.
            return attacker != null && attacker.IsCurrentlyFighting() && targets.Contains(attacker.Target) || AreAllTargetsDead;
        }
    }
}
