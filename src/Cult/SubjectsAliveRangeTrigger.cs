/*
 * Runs the inherited range check only while every subject exists and is alive. One missing or dead
 * subject blocks it, and an empty list lets it through.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class SubjectsAliveRangeTrigger : RangeTrigger
    {
        [Required, ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> subjects = new List<OnMapObject>();

        public override void activationCheck()
        {
            if (!subjects.Any((subject) => subject == null || subject.IsDead()))
            {
                base.activationCheck();
            }
        }
    }
}
