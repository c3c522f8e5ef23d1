/*
 * Puts back the object's Awake world rotation every Update, cancelling rotation from parent
 * movement.
 */
using UnityEngine;

public class FixRainRotation : MonoBehaviour
{
    private Quaternion rotation;
    private Vector3 vecc;
    void Awake() {
        vecc = new Vector3(0, 45, 0);
        rotation = transform.rotation;
    }

    void Update() {
        transform.rotation = rotation;
    }
}
