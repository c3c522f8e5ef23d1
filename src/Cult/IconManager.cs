/*
 * Declares an IconManager class whose only member is an empty public constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class IconManager
    {
        public IconManager()
        {
            
        }
    }
}
