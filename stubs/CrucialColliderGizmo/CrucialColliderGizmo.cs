// Plain stand-in for the CrucialColliderGizmo asset (collider gizmo drawer): its settings are kept; nothing is drawn.
using UnityEngine;

public class CrucialColliderGizmo : MonoBehaviour
{
    public float overallAlpha = 1f;
    public bool drawWire = true;
    public bool drawFill = true;

    private void OnDrawGizmos()
    {
        DrawColliders(gameObject);
    }

    protected virtual void DrawColliders(GameObject hostGameObject)
    {
    }

    // Hands the host's collider shapes to the given gizmo calls; the stand-in has no shapes to hand out.
    protected void draw(System.Action<Vector3, Vector3> drawCube, System.Action<Vector3, float> drawSphere, System.Action<Vector3, Vector3> drawLine)
    {
    }
}
