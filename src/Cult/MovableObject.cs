/*
 * Map object that Unity requires to also carry a MovementCommander component.
 */
using UnityEngine;


namespace Cult
{
    [RequireComponent(typeof(MovementCommander))]
    public abstract class MovableObject : OnMapObject
    {
    }
}
