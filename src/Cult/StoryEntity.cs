/*
 * A base class whose UpdatePlacement does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace Cult
{
    public class StoryEntity : MonoBehaviour
    {
        public virtual void UpdatePlacement()
        {          
        }
    }
}
