// Plain stand-in for the DarkTonic Master Audio helper class DTMonoHelper (DarkTonic.MasterAudio).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class DTMonoHelper
    {
        // Destroys every child object of the given transform.
        public static void DestroyAllChildren(this Transform transform)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
