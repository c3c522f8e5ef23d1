/*
 * Set in the inspector, it pairs a shortcut category with the transform that holds that category's
 * shortcut rows.
 */
using UnityEngine;
using Cult;

namespace Cult
{
    #pragma warning disable649
    public class ControlsCategory: MonoBehaviour
    {
        [SerializeField]
        internal KeyShortcut.Category category;
        [SerializeField]
        internal Transform contentParent;
    }
}
