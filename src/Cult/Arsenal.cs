/*
 * A building type that adds nothing to the base Building behavior.
 */
using UnityEngine;

namespace Cult
{
    public class Arsenal : Building
    {

    }
}
