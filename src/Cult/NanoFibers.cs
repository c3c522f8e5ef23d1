/*
 * Dogma with no behaviour of its own beyond the base Dogma constructor.
 */
namespace Cult
{
	public class NanoFibers : Dogma
	{
		public NanoFibers()
		{
		}

		public NanoFibers(PossibleDogmas type, Player owner)
			: base(type)
		{
		}
	}
}
