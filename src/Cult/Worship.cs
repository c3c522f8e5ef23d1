namespace Cult
{
	/// <summary>
	/// Prays like Pray (gathering faith at temples, GainResourcesStrategy by default); the only
	/// difference is its type, which SpatialAwareness.PossibleTargets maps to allied objects.
	/// What else set it apart is not recoverable, so Pray's behaviour is kept.
	/// </summary>
	public class Worship : Pray
	{
		public Worship(OnMapObject obj)
			: base(obj)
		{
			Initialize(Distances.prayDistance, Interactions.Worship);
		}

		public Worship(Person person)
			: this(person.pObj)
		{
		}
	}
}
