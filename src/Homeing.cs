/*
 * Steers a rigidbody toward a target on each render callback, in edit mode as well as play mode.
 * It turns at most turn degrees per call and keeps the velocity along this transform's forward
 * direction at missileVelocity.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Homeing : MonoBehaviour
{
    public Rigidbody homingMissile;
    public Transform target;
    public float missileVelocity = 100f;
    public float turn = 20f;
    public float fuseDelay;
    public GameObject missileMod;
    public ParticleSystem SmokePrefab;

    void OnRenderObject()
    {
        // With no target, the rigidbody simply keeps flying forward; with no rigidbody, nothing
        // happens.
        if (target == null || homingMissile == null)
        {
            if (homingMissile != null)
            {
                homingMissile.velocity = transform.forward * missileVelocity;
            }
            return;
        }

        var q = Quaternion.LookRotation(target.position - transform.position);
        // With turn 20, a target 90 degrees away is reached after five calls: 20, 40, 60, 80, then
        // 90.
        homingMissile.MoveRotation(Quaternion.RotateTowards(transform.rotation, q, turn));
        homingMissile.velocity = transform.forward * missileVelocity;
    }
}
