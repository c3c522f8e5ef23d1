/*
 * Marked obsolete. Activation only defers to the base Job, and Start and Update do nothing.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Obsolete]
    public class SetTopPanelInfoJob : Job
    {
        public override void activate()
        {
            base.activate();
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
