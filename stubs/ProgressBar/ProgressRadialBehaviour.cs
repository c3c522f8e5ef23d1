// Plain stand-in for the ProgressBar asset's radial bar (ProgressBar.ProgressRadialBehaviour): keeps the fill; nothing is drawn.
using UnityEngine;

namespace ProgressBar
{
    public class ProgressRadialBehaviour : MonoBehaviour
    {
        public float FillerSize;

        public void SetFillerSize(float size)
        {
            FillerSize = size;
        }
    }
}
