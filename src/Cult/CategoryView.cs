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
			string text = string.Empty;
			ECategoryEntry? relation = data.Relation;
			if (relation.HasValue)
			{
				// The relation word is added before the category with a trailing space, e.g. a
				// relation word, a space, then the category name.
				text = $"{GameFlowController.i.translationTool.GetText($"Category|{relation}")} ";
			}
			ECategoryEntry category = data.Category;
			string text2 = GameFlowController.i.translationTool.GetText($"Category|{category}");
			string text3 = $"{text}{text2}";
			_category.text = text3;
			// Coloured as blocked only when the relation is Hostile.
			Color color = ((!(relation == ECategoryEntry.Hostile) || !relation.HasValue) ? Colors.cultButtons.availableIdle : Colors.blocked);
			_category.color = color;
		}
	}
}
