/*
 * Sets the district animation curve to clamp at both ends, so values outside its range hold the
 * end keys.
 */
using UnityEngine;

public class MinimapDistrictAnimationCurve : MonoBehaviour
{
    [SerializeField]
    internal AnimationCurve animationCurve;

    void Start()
    {
        animationCurve.preWrapMode = WrapMode.Clamp;
        animationCurve.postWrapMode = WrapMode.Clamp;
    }
}
