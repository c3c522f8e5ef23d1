/*
 * Holds optional per-person target positions for skills; null means no position is set.
 */
using Apex.Units;
using UnityEngine;

namespace Cult.AI
{
	public class SkillsData
	{
		public Vector3? sermonExecutionPosition;

		public Vector3? godsRayTarget;

		public Vector3? placementTarget;

		public Vector3? martyrDetonationPosition;
	}
}
