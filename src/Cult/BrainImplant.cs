/*
 * Dogma that, when built for an owner, starts a converting-resistance buff on each believer
 * currently in the owner's cult. The parameterless constructor does nothing.
 */
using System.Collections.Generic;

namespace Cult
{
	public class BrainImplant : Dogma
	{
		public BrainImplant()
		{
		}

		public BrainImplant(PossibleDogmas type, Player owner)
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
					believer.StartModifier(ModifierDescriptor.EModifierType.ConvertingResistanceBuff);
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
