/*
 * Registers itself on CGC and deactivates its own GameObject when the map settings disable story
 * objects.
 */
using UnityEngine;

namespace Cult
{
    public class StoryDisabler : MonoBehaviour
    {
        private void Awake()
        {
            CGC.i.storyDeactivator = this;
            if (CGC.i.mapSettings.disableStoryObject)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
