/*
 * A modifier that stops movement by saving MaxSpeed and setting it to zero, then restores the
 * saved value in OnStop.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Cult
{
    public class Stuned : Modifier
    {
        int _oldSpeed;

        public Stuned() : base() { }

        public override void Modifie()
        {
            _oldSpeed = PersonStats.MaxSpeed;
            PersonStats.MaxSpeed = 0;
        }

        public override void OnStart()
        {

        }

        public override void OnStop()
        {
            PersonStats.MaxSpeed = _oldSpeed;
        }
    }
}
