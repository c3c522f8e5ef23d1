/*
 * Writes two opacity values into the "_Opacity" property of two renderers' shared materials on
 * every render callback, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HolographicShader_Properties : MonoBehaviour
{
    public Renderer rend;
    public Renderer rend2;
    public float _Opacity;
    public float _Opacity2;


    void Start()
    {

    }

    void OnRenderObject()
    {
        rend.sharedMaterial.SetFloat("_Opacity", _Opacity);
        rend2.sharedMaterial.SetFloat("_Opacity", _Opacity2);
    }

    void Update()
    {
    }
}
