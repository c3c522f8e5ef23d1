/*
 * Removes its renderer from the parent object's renderers list either when disabled or when
 * destroyed, chosen by RemoveOnDisable, so only one of the two events removes it.
 */
using UnityEngine;

namespace Cult
{
    public class RendererDestructionNotificator : MonoBehaviour
    {
        internal OnMapObject parentObject;
        internal Renderer ren;
        internal bool RemoveOnDisable;

        private void OnDestroy()
        {
            // Removal waits for destruction when RemoveOnDisable is false, so disabling alone
            // keeps the renderer in the list.
            if (RemoveOnDisable == false && parentObject != null)
            {
                parentObject.renderers.Remove(ren);
            }
        }

        private void OnDisable()
        {
            if (RemoveOnDisable && parentObject != null)
            {
                parentObject.renderers.Remove(ren);
            }
        }
    }
}
