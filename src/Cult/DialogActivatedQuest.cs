/*
 * Completes once the assigned dialog descriptor has been activated. A missing descriptor keeps it
 * incomplete.
 */
using System.Runtime.CompilerServices;
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class DialogActivatedQuest : Quest
    {
        [Required]
        public TalkingHeadDescriptor dialogObject;

        public override bool IsRealized()
        {
            return dialogObject != null && dialogObject.activated;
        }
    }
}
