/*
 * Base story job that marks itself activated when run. On load, subclasses that set
 * ShouldActivateWhenLoading re-run their activation, unless _finishedForLoading is set.
 */
using UnityEngine;

namespace Cult
{
    public class Job : StoryObject
    {
        /// <summary>
        /// True if jobs takes time
        /// </summary>
        protected bool _jobStarted;

        /// <summary>
        /// Is it done
        /// </summary>
        public bool activated;

        public OnMapObject[] forWho;

        protected bool _finishedForLoading;

        public override void activate()
        {
            base.activate();
            activated = true;
        }

        /// <summary>
        /// Defaults to false, so most jobs only restore their saved flags.
        /// </summary>
        protected virtual bool ShouldActivateWhenLoading => false; 
        public override void Load(ES3File reader)
        {
            base.Load(reader);
            if (activated && ShouldActivateWhenLoading && !_finishedForLoading)
            {
                // activated is cleared first so activate runs its full effect again; it then sets
                // the flag back to true.
                activated = false;
                activate();
            }
        }
    }
}
