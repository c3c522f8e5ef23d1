/*
 * On activation, unregisters the revealer of the linked fog-of-war reveal job if one is set; the
 * job also activates when loading.
 */
using UnityEngine;

namespace Cult
{
    public class UnRevealFogOfWarJob : Job
    {
        [SerializeField] private RevealFogOfWarJob _revealFoWJob;

        public UnRevealFogOfWarJob() { }

        protected override bool ShouldActivateWhenLoading { get => true; }

        public override void activate()
        {
            base.activate();
            if (_revealFoWJob != null)
            {
                _revealFoWJob.UnregisterRevealer();
            }
        }
    }
}
