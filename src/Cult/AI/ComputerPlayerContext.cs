/*
 * Apex AI context for a whole computer player: the squad it works on is the player's targetSquad,
 * and it can compare the player's total force with an enemy's observed threat.
 */
using UnityEngine;

namespace Cult.AI
{
	public sealed class ComputerPlayerContext : NonHumanPlayerContext
	{
		public ComputerPlayerContext(ComputerPlayer player) : base(player)
		{
			
		}

		internal override AiSquad AiSquad => ComputerPlayer.targetSquad;

		internal override Transform Transform => ComputerPlayer.transform;

		/// <summary>
		/// Divides the total threat of our own believers by the threat of observed enemy units.
		/// With force 50 and threat 25 the result is 2. Zero enemy threat gives infinity, or NaN
		/// when force is also zero.
		/// </summary>
		internal float GlobalForceToThreatRatio(Player enemyPlayer)
		{
			var currentGlobalThreat = CurrentGlobalThreat(ComputerPlayer, enemyPlayer);
			var currentGlobalForce = CurrentGlobalForce(ComputerPlayer);
			return currentGlobalForce / currentGlobalThreat;
		}

		private float CurrentGlobalThreat(ComputerPlayer player, Player enemyPlayer)
		{
			var currentGlobalThreat = 0f;
			// Counts only observations that still have an object, that object alive, and belonging
			// to the given enemy cult.
			foreach (OnMapObjectObservation observation in player.EnemyObservations)
			{
				if (observation.OnMapObject != null && !observation.OnMapObject.IsDead() && observation.OnMapObject.Cult == enemyPlayer.Cult)
				{
					currentGlobalThreat += observation.OnMapObject.CurrentThreat(true);
				}
			}

			return currentGlobalThreat;
		}
		
		private float CurrentGlobalForce(ComputerPlayer player)
		{
			var currentGlobalForce = 0f;
			foreach (PersonObject personObject in player.Cult.belivers)
			{
				currentGlobalForce += personObject.CurrentThreat(true);
			}

			return currentGlobalForce;
		}
	}
}
