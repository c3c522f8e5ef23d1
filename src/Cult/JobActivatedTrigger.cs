using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// trigger checkuje czy specjalny task zosta³ odpalony
    /// </summary>
    public class JobActivatedTrigger : Trigger
    {

        [Required]
        public Job jobToActivate;

        /// <summary>
        /// Fires as soon as the referenced job reports activated; a missing job never fires.
        /// </summary>
        public override void activationCheck()
        {
            if (jobToActivate != null && jobToActivate.activated) activate();
        }
    }
}
