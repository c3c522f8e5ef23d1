/*
 * Registers a fog-of-war revealer around this object on activation and also records it with the
 * story controller. It can remove the revealer again after a set time. Once timed removal is
 * armed, Update watches the elapsed game time. UnregisterRevealer undoes both registrations and is
 * internal, so other jobs can call it.
 */
using UnityEngine;

namespace Cult
{
    public class RevealFogOfWarJob : Job
    {
        [SerializeField]
        private float _range = 100;
        [SerializeField]
        private bool _deactivateAfterTime;
        [SerializeField]
        private float _forHowLongToReveal = 5;
        
        private Revealer _createdRevealer;
        private int _factionToReveal = 1;

        private float _jobStartedTime;

        protected override bool ShouldActivateWhenLoading => true;

        public override void activate()
        {
            base.activate();

            // The range is converted into fog patches, and the faction index becomes a bit flag:
            // index 1 gives Mathf.Pow(2, 1) = 2.
            _createdRevealer = new Revealer(_range / FogOfWar.PatchScale, (FogOfWar.Players)Mathf.Pow(2f, _factionToReveal), 100, gameObject);
            FogOfWar.RegisterRevealer(_createdRevealer);
            CGC.i.StoryControler.AddCustomRevealer(_createdRevealer, gameObject);

            // Without timed removal, the revealer stays until UnregisterRevealer is called.
            if(_deactivateAfterTime)
            {
                _jobStartedTime = CGC.time;
                _jobStarted = true;
            }
        }

        private void Update()
        {
            // Example: started at time 10 with 5 seconds to reveal, the revealer is removed on the
            // first frame where CGC.time reaches 15.
            if (_jobStarted && CGC.time - _jobStartedTime >= _forHowLongToReveal)
            {
                _jobStarted = false;
                UnregisterRevealer();
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, _range);
        }

        internal void UnregisterRevealer()
        {
            if(_createdRevealer != null)
            {
                CGC.i.StoryControler.RemoveCustomRevealer(_createdRevealer);

                _createdRevealer.VisionRange = 0;
                FogOfWar.UnRegisterRevealer(_createdRevealer, gameObject);
            }
        }
    }
}
