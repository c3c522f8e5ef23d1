/*
 * While executeInEditMode is set, writes an HDR color into the projector material's "_MainColor"
 * property on every render callback.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroupConvertAppear : MonoBehaviour
{
	[ColorUsage(true, true)]
    public Color Color;
    public Projector projector;
    public bool executeInEditMode = false;

    void Start()
    {
        // Replaces any projector assigned in the inspector with the one on this object.
        projector = GetComponent<Projector>();


    }

	void OnRenderObject()
    {
        if (executeInEditMode)
        {
            projector.material.SetColor("_MainColor", Color);
        }
    }
}
