/*
 * On activation, forces each non-null unit in whoJoins to convert instantly to the cult chosen by
 * cultToJoin. The target cult is resolved lazily and cached after it is first found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UnitsJoinCult : Job
    {
        [Sirenix.OdinInspector.ValidateInputAttribute("ListOMOValidation", "Required field!!!", Sirenix.OdinInspector.InfoMessageType.Error)]
        [Sirenix.OdinInspector.Required]
        public List<OnMapObject> whoJoins;
        public Placement.Owner cultToJoin;

        private Cult _ownersCult;

        public UnitsJoinCult() { }

        /// <summary>
        /// Local player maps to that player's cult and neutral maps to the neutral cult. Enemy maps
        /// to the first player whose cult is neither neutral nor the local one. If no such player
        /// exists, the result stays null and the search repeats on the next access.
        /// </summary>
        private Cult OwnersCult
        {
            get
            {
                if (_ownersCult == null)
                {
                    switch (cultToJoin)
                    {
                        case Placement.Owner.localPlayer:
                            _ownersCult = CGC.i.PlayersControler.localPlayer.Cult;
                            break;
                        case Placement.Owner.neutralPlayer:
                            _ownersCult = Cult.NeutralCult();
                            break;
                        case Placement.Owner.enemyPlayer:
                            foreach (Player player in CGC.i.PlayersControler.players)
                            {
                                if (player.Cult != Cult.NeutralCult() && player.Cult != CGC.i.PlayersControler.localPlayer.Cult)
                                {
                                    _ownersCult = player.Cult;
                                    // This break leaves only the player loop; the break after it
                                    // ends the switch case.
                                    break;
                                }
                            }

                            break;
                    }
                }
                return _ownersCult;
            }
        }

        public override void activate()
        {
            base.activate();

            foreach (OnMapObject entry in whoJoins)
            {
                if (entry != null)
                {
                    entry.ForceInstantConvertFromJob(OwnersCult);
                }
            }
        }
    }
}
