/*
 * Range trigger whose normal range check runs only once objectToConvert belongs to the local
 * player's cult; before that, checks do nothing.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitConvertedAndRangeTrigger : RangeTrigger
    {
        [Required]
        public OnMapObject objectToConvert;

        public override void activationCheck()
        {
            if (objectToConvert != null && objectToConvert.Cult == CGC.i.PlayersControler.localPlayer.Cult )
            {
                base.activationCheck();
            }
        }
    }
}
