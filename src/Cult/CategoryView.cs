/*
 * Writes a category label into a UI Text, putting the translated relation in front when one is
 * given, and uses the blocked colour only when the relation is Hostile.
 */
using UnityEngine;
using UnityEngine.UI;




namespace Cult
{
	public class CategoryView : DetailViewBase<CategoryEntryData>
	{
		[SerializeField]
		private Text _category;

		protected override void FillContent(CategoryEntryData data)
		{
			string relationPrefix = string.Empty;
			ECategoryEntry? relation = data.Relation;
			if (relation.HasValue)
			{
				// Keys follow the pattern Category|<enum name>, and the trailing space separates
				// the prefix from the category name.
				relationPrefix = $"{GameFlowController.i.translationTool.GetText($"Category|{relation}")} ";
			}
			ECategoryEntry category = data.Category;
			string categoryName = GameFlowController.i.translationTool.GetText($"Category|{category}");
			_category.text = $"{relationPrefix}{categoryName}";
			Color color = ((!(relation == ECategoryEntry.Hostile) || !relation.HasValue) ? Colors.cultButtons.availableIdle : Colors.blocked);
			_category.color = color;
		}
	}
}
