/*
 * Base for jobs whose effect lives in MakeActivationJob. That method runs before base.activate on
 * a live activation, and again on load when activated is true after base.Load returns.
 */
using UnityEngine;

namespace Cult
{
    public class JobDoneAfterLoad : Job
    {

        public override void activate()
        {
            MakeActivationJob();
            base.activate();
        }

        protected virtual void MakeActivationJob()
        {
            
        }

        public override void Load(ES3File reader)
        {
            base.Load(reader);
            if (activated == true)
            {
                MakeActivationJob();
            }
        }
    }
}
