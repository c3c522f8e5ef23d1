/*
 * Action descriptor adding a speed for the cloaked state, defaulting to 14.
 */
using System;


namespace Cult
{
    [Serializable]
    public class NanoCloakDescriptor : ActionDescriptor
    {
        public int cloakStateSpeed = 14;
    }
}
