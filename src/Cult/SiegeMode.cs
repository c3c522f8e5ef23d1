/*
 * A deprecated modifier that pins the affected stats' speed to zero and adds a range bonus. It
 * saves the prior speed and range first so that OnStop can restore them.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Cult
{
    [System.Obsolete]
    public class SiegeMode : Modifier
    {
        public int rangeBonus = 0;

        public int damageBonus = 0;

        int _oldSpeed, _oldRange, _oldDamage;

        public SiegeMode() : base() { }

        public override void Modifie()
        {
            var s = PersonStats;
            // Values are saved before being changed, so OnStop restores exactly what was read
            // here.
            _oldSpeed = s.MaxSpeed;
            _oldRange = s.AttackRange;

            s.MaxSpeed = 0;
            s.AttackRange += rangeBonus;
        }

        public override void OnStop()
        {
            var s = PersonStats;
            s.MaxSpeed = _oldSpeed;
            s.AttackRange = _oldRange;
        }
    }
}
