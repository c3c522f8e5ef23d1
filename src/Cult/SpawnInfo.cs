/*
 * Serializable spawn record: person type, its initializer, the spawned object and a standing flag.
 */
using UnityEngine;

namespace Cult
{
	[System.Serializable]
	public class SpawnInfo
	{
		public EPersonType personType;
		internal PersonObjectInitializer initializer;

		public PersonObject personObject;
		public bool isStanding;
	}
}
