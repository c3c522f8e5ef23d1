/*
 * Scrolls the particle system's texture offset vertically each frame at partTextureScrollSpeed
 * units per second, so the texture appears to flow, and wraps the offset back to 0 once it reaches
 * -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircuitTextureScroll : MonoBehaviour {

    ParticleSystem ps;
    Material particleMaterial;
    public float partTextureScrollSpeed= -1;
    private Vector2 partOffset;

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        particleMaterial = ps.GetComponent<Renderer>().material;
        partOffset = particleMaterial.mainTextureOffset;
    }
    void LateUpdate()
    {
        partOffset.y += partTextureScrollSpeed * Time.deltaTime;
        if (partOffset.y <= -1f)
        {
            partOffset.y = 0;
        }
        particleMaterial.mainTextureOffset = partOffset;
    }
}
