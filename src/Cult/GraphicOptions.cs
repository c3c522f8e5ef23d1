/*
 * Each frame, copies the first active toggle of the res group into a static field shared by every
 * instance, or null when none is on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace Cult{
    public class GraphicOptions : MonoBehaviour
    {
        public ToggleGroup res;
        public static Toggle activeToggle;

        // Update is called once per frame
        void Update()
        {
            activeToggle = res.ActiveToggles().FirstOrDefault();
        }


    }
}
