/*
 * An immutable pair of a category entry and an optional relation, which CategoryView shows as a
 * prefix before the category name.
 */
namespace Cult
{
	public class CategoryEntryData
	{
		public ECategoryEntry Category
		{
			get;
		}

		public ECategoryEntry? Relation
		{
			get;
		}

		public CategoryEntryData(ECategoryEntry categoryEntry, ECategoryEntry? relation = null)
		{
			Category = categoryEntry;
			Relation = relation;
		}
	}
}
