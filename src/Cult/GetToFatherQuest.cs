/*
 * Completes when the father exists, no more than maximalSecuritiesToFinish guards remain, and some
 * local believer is within finishDistance of the father.
 */
using System.Collections.Generic;
using System.Linq;
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class GetToFatherQuest : Quest
    {
        [Required]
        public OnMapObject father;

        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!")]
        public List<OnMapObject> securities;
        public int maximalSecuritiesToFinish = 7;
        public float finishDistance = 20f;


        public override bool IsRealized()
        {
            // Drops destroyed guards before counting. With the default finishDistance of 20, the
            // distance test compares squared distance with 400.
            securities.RemoveAll(x => x == null);
            return father != null && securities.Count <= maximalSecuritiesToFinish
            && CGC.i.PlayersControler.localPlayer.Cult.belivers.Exists(x => (x.transform.position - father.transform.position).sqrMagnitude < finishDistance * finishDistance);
        }
    }
}
