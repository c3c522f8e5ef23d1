/*
 * Apex AI context for one squad: the owning ComputerPlayer comes from the squad's cult, and the
 * position queries point at the squad's members.
 */
using UnityEngine;

namespace Cult.AI
{
	public class AiSquadContext : NonHumanPlayerContext
	{
		/// <summary>
		/// If the cult's player is not a ComputerPlayer, the `as` cast passes null to the base.
		/// </summary>
		public AiSquadContext(AiSquad aiSquad) : base(aiSquad.Squad.cult.player as ComputerPlayer)
        {
	        AiSquad = aiSquad;
        }

        internal override AiSquad AiSquad { get; }

        internal override Vector3 Position => AiSquad.Squad.MassCenter;

        internal override Transform Transform => AiSquad.transform;

        /// <summary>
        /// Uses the member nearest the mass center, because that point may lie off the navmesh.
        /// </summary>
        internal override Vector3 NearestPositionOnNavmesh => AiSquad.Squad.ClosestMemberPositionToMassCenter;

    }
}
