/*
 * An area effect type with no behavior beyond its AreaEffect base.
 */
using UnityEngine;

namespace Cult
{
    public class InsanityAreaEffect : AreaEffect
    {
        
    }
}
