/*
 * Serializable data pairing a mission name with a list of texture parameters.
 */
using System.Collections.Generic;

namespace Cult
{
    [System.Serializable]
    public class LookDifferentOnOtherLevels
    {
        public string missionName;
        public List<TextureParameters> NeutralTextures;

        public LookDifferentOnOtherLevels()
        {
        }
    }
}
