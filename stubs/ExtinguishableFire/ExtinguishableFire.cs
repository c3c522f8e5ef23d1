// Plain stand-in for the Unity particle-pack sample script ExtinguishableFire: keeps whether the fire was put out.
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public bool isExtinguished;

    public void Extinguish()
    {
        isExtinguished = true;
    }
}
