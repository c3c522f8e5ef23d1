/*
 * A bag of optional statistics for the detail panel. Each constructor fills one source, such as
 * person statistics, a destructible, underground stats, a unit cap or action stats, and leaves the
 * rest at their defaults. Get-only properties can be set only through constructors, so the copy
 * constructor is the way to carry them into a new instance.
 */
namespace Cult
{
	public class StatisticsData
	{
		public Statistics PersonStatistics
		{
			get;
			set;
		}

		public DestructibleDescriptor DestructibleDescriptor
		{
			get;
		}

		public StatData UnitCap
		{
			get;
		}

		public StatData FaithPerUnit
		{
			get;
			set;
		}

		public MapSettings.UndergroundStatistics UndergroundStatistics
		{
			get;
		}

		public ActionStatistics ActionStatistics
		{
			get;
			set;
		}

		public StatData Strength { get; set; }
		public StatData Range { get; set; }
		public StatData Charisma { get; set; }
		public StatData Armor { get; set; }
		public StatData ConvertingResistance { get; set; }

		public StatisticsData()
		{
		}

		public StatisticsData(Statistics statistics)
		{
			PersonStatistics = statistics;
		}

		public StatisticsData(DestructibleDescriptor destructibleDescriptor)
		{
			DestructibleDescriptor = destructibleDescriptor;
		}

		public StatisticsData(MapSettings.UndergroundStatistics undergroundStatistics)
		{
			UndergroundStatistics = undergroundStatistics;
		}

		public StatisticsData(int unitCap)
		{
			UnitCap = new StatData(unitCap);
		}

		public StatisticsData(int unitCap, int faithPerUnit)
			: this(unitCap)
		{
			FaithPerUnit = new StatData(faithPerUnit);
		}

		public StatisticsData(ActionStatistics actionStatistics)
		{
			ActionStatistics = actionStatistics;
		}

		public StatisticsData(StatisticsData data)
		{
			// Copies references, so the StatData and ActionStatistics instances are shared with
			// the source, not cloned.
			PersonStatistics = data.PersonStatistics;
			DestructibleDescriptor = data.DestructibleDescriptor;
			UnitCap = data.UnitCap;
			FaithPerUnit = data.FaithPerUnit;
			UndergroundStatistics = data.UndergroundStatistics;
			ActionStatistics = data.ActionStatistics;

			Strength = data.Strength;
			Range = data.Range;
			Charisma = data.Charisma;
			Armor = data.Armor;
			ConvertingResistance = data.ConvertingResistance;
		}
	}
}
