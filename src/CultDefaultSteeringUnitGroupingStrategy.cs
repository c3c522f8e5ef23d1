/*
 * Component whose Start and Update are empty, so it does nothing at runtime.
 */
using UnityEngine;
using Apex.Steering.Components;

public class CultDefaultSteeringUnitGroupingStrategy : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
