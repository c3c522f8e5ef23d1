/*
 * Prepares a GameObject hierarchy for light baking. Every Transform in it, root included, is
 * tagged "LightBakeHelper". Each Transform whose own GameObject has no enabled Collider gets a new
 * BoxCollider. The set of transforms without a collider is computed once, before any collider is
 * added, and is kept in a field.
 */
using Cult;
using Cult.Helper;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "PrepareToLightBakeVariant(A)" + GenericOperationOnChildren.AssetExtension,
            menuName = ScriptableAssetHelper.ScriptableObjectPath + "GenericOperationInChildren/" + nameof(AddOrRemoveBakeHelper))]
public class AddOrRemoveBakeHelper : GenericOperationOnChildren
{
    private List<Transform> _objectWithoutCollider;

    public override void Operation(GameObject objectToChange)
    {
        AddBakeHelperComponents(objectToChange);
    }

    private void AddBakeHelperComponents(GameObject gameObject)
    {
        // Both lookups leave includeInactive false, so objects under inactive children are neither
        // tagged nor given colliders.
        var transforms = gameObject.GetComponentsInChildren<Transform>().ToList();
        List<Collider> colliders = gameObject.GetComponentsInChildren<Collider>().ToList();

        // An object whose only colliders are disabled still counts as having none, so it gets a
        // BoxCollider.
        _objectWithoutCollider = transforms.Except(
            colliders.Where(collider => collider.enabled)
                .Select(collider => collider.transform)).ToList();

        foreach (Transform transformToMark in transforms)
        {
            transformToMark.tag = "LightBakeHelper";
        }

        foreach (Transform transformWithoutCollider in _objectWithoutCollider)
        {
            transformWithoutCollider.gameObject.AddComponent<BoxCollider>();
        }
    }

    private void RemoveBakeHelperComponents(GameObject gameObject)
    {
        
    }
}
