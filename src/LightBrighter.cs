/*
 * Full-screen image effect that copies each rendered frame through the base class's material after
 * setting its shader values.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class LightBrighter : ImageEffectBase
{
    [Range(0.0f ,100.0f)]
    public float intensity = 1.0f;
    public bool squared;

    void OnRenderImage(RenderTexture source , RenderTexture destination) {

        material.SetFloat("_Intensity" , intensity);
        // The shader gets squared as an int, 1 for true and 0 for false.
        material.SetInt("_squared" , squared ? 1 : 0);
        Graphics.Blit(source , destination , material);

    }
}
