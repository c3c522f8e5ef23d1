// Plain stand-in for two RFX particle-asset scripts (RFX1_ParticleGravityPoint, RFX4_ShaderFloatCurve): values kept, nothing drawn.
using UnityEngine;

public class RFX1_ParticleGravityPoint : MonoBehaviour
{
    public Transform target;
}

public class RFX4_ShaderFloatCurve : MonoBehaviour
{
    public Material material;
    public float startTime;

    // Starts the shader curve again on the given material.
    public void Restart(Material mat)
    {
        material = mat;
        startTime = Time.time;
    }
}
