/*
 * Gives read-only access to an implementer's position as a Unity Vector3.
 */
using UnityEngine;

namespace Cult
{
    public interface IPosition
    {
        Vector3 Position { get; }
    }
}
