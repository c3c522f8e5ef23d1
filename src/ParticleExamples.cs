using System;
using UnityEngine;

/// <summary>
/// Serializable data for one particle effect example: its title, description, weapon flag,
/// GameObject and placement.
/// </summary>
[Serializable]
public class ParticleExamples {
    public string title;
    [TextArea]
    public string description;
    public bool isWeaponEffect;
    public GameObject particleSystemGO;
    public Vector3 particlePosition;
    public Vector3 particleRotation;
}
