/*
 * Base behaviour whose empty UpdateColor subclasses override to refresh colours.
 */
using UnityEngine;

public class CurveAnimation : MonoBehaviour
{
    public virtual void UpdateColor()
    {

    }
}
