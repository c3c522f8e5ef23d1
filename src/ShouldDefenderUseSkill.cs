/*
 * Declares a Unity MonoBehaviour whose Start and Update callbacks are empty.
 */
using UnityEngine;
using Apex.AI;

public class ShouldDefenderUseSkill : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
