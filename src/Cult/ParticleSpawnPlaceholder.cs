/*
 * Empty component that adds no fields or behaviour of its own.
 */
using UnityEngine;

namespace Cult
{
    public class ParticleSpawnPlaceholder : MonoBehaviour
    {
    }
}
