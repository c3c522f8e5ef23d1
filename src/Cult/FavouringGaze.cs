/*
 * Dogma that, when built for an owner, starts the FavoringGaze modifier on each believer currently
 * in the owner's cult. The parameterless constructor does nothing.
 */
using System.Collections.Generic;

namespace Cult
{
	public class FavouringGaze : Dogma
	{
		public FavouringGaze()
		{
		}

		public FavouringGaze(PossibleDogmas type, Player owner)
			: base(type)
		{
			// Manual enumeration with disposal in finally, equivalent to a foreach over the
			// believers.
			IEnumerator<PersonObject> enumerator = owner.Cult.belivers.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PersonObject believer = enumerator.Current;
					believer.StartModifier(ModifierDescriptor.EModifierType.FavoringGaze);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
		}
	}
}
