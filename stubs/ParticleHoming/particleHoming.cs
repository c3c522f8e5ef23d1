// Plain stand-in for the particleHoming particle-asset script: keeps the homing target; no particle is moved.
using UnityEngine;

public class particleHoming : MonoBehaviour
{
    public Transform target;
}
