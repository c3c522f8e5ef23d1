/*
 * Modifier that holds a public dogma field and adds no behaviour of its own.
 */
using UnityEngine;

namespace Cult
{
	public class Buffed : Modifier
	{
		public Dogma.PossibleDogmas responsibleDogma;

		public Buffed()
		{
		}
	}
}
