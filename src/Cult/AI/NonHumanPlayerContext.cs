/*
 * Base Apex AI context holding the computer player and lag timers keyed by EDifficultyLagTimer.
 * Subclasses override AiSquad, Transform and Position, which here are null, null and the zero
 * vector.
 */
using System.Collections.Generic;
using Apex.AI;
using UnityEngine;

namespace Cult.AI
{
    public class NonHumanPlayerContext : IAIContext
    {
        protected NonHumanPlayerContext(ComputerPlayer player)
        {
            ComputerPlayer = player;
        }
        
        public Dictionary<EDifficultyLagTimer, float> lagTimers = new Dictionary<EDifficultyLagTimer, float>();

        internal virtual AiSquad AiSquad => null;
        internal virtual Transform Transform => null;
        internal ComputerPlayer ComputerPlayer { get; set; }
        internal virtual Vector3 Position { get; }
        /// <summary>
        /// Falls back to Position unless a subclass overrides it.
        /// </summary>
        internal virtual Vector3 NearestPositionOnNavmesh => Position;
        /// <summary>
        /// Throws NullReferenceException if ComputerPlayer is null.
        /// </summary>
        public Cult Cult => ComputerPlayer.Cult;
    }
}
