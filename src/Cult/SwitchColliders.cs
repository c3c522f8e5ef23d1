/*
 * Replaces a GameObject's first BoxCollider, if it has one, with a new CapsuleCollider. Only the
 * object itself is touched, not its children. A capsule is added even when no box was found, so
 * running this twice leaves two capsules.
 */
using UnityEngine;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(SwitchColliders) + GenericOperation.AssetExtension,
        menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericOperation) + "/" + nameof(SwitchColliders))]
    public class SwitchColliders : GenericOperation
    {
        public override void Operation(GameObject gameObject)
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if(boxCollider != null)
                GameObject.DestroyImmediate(boxCollider, true);

            gameObject.AddComponent<CapsuleCollider>(); 
        }
    }
}
