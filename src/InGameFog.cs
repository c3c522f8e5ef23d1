/*
 * Carries a single serialized fogPriority integer and has no behaviour of its own.
 */
using UnityEngine;
public class InGameFog : MonoBehaviour
{
    public int fogPriority;
}
