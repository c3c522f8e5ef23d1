/*
 * Defines an empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

namespace Cult
{
    public class NpcController : MonoBehaviour
    {

    }
}
