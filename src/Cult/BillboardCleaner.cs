/*
 * Moves material lists from ColorHandler components onto BillboardInterpolator components on the
 * same GameObject, across a whole hierarchy. Each ColorHandler whose materials were moved is then
 * deleted. Handlers with no BillboardInterpolator beside them are left in place.
 */
using UnityEngine;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(BillboardCleaner) + GenericOperation.AssetExtension,
        menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericOperation) + "/" + nameof(BillboardCleaner))]
    public class BillboardCleaner : GenericOperation
    {
        public override void Operation(GameObject gameObject)
        {
            MaterialsFromColorHandlerToBillboardInterpolator(gameObject);
        }

        private void MaterialsFromColorHandlerToBillboardInterpolator(GameObject gameObject)
        {
            ColorHandler[] colorHandlers = gameObject.GetComponentsInChildren<ColorHandler>();

            // The loop walks backwards, so destroying handlers never shifts an index still to be
            // visited.
            for (int i = colorHandlers.Length - 1; i >= 0; --i)
            {
                ColorHandler colorHandler = colorHandlers[i];
                BillboardInterpolator billboardInterpolator = colorHandler.GetComponent<BillboardInterpolator>();

                if (billboardInterpolator != null)
                {
                    billboardInterpolator.materials = colorHandler.materials;
                    // Passing true to DestroyImmediate lets this also remove components stored in
                    // prefab assets.
                    GameObject.DestroyImmediate(colorHandler, true);
                }
            }
        }
    }
}
