/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

namespace Cult
{
    public class FogOfWarInitializer : MonoBehaviour
    {
    }
}
