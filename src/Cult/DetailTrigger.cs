/*
 * An abstract button that supplies detail-panel content for itself, showing the shared DetailPanel
 * on pointer enter and hiding it on pointer exit. Subclasses give the category entry and override
 * the content properties they need; properties left alone return null or the default state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;




namespace Cult
{
	public abstract class DetailTrigger : Button, IViewableData
	{
		private CategoryEntryData _categoryEntryData;

		protected abstract ECategoryEntry CategoryEntry
		{
			get;
		}

		public virtual EDescriptionState DescriptionState
		{
			get;
		}

		public Sprite FactionSymbol => CGC.i.PlayersControler.localPlayer.Cult.symbolMedium;

		public virtual string Title
		{
			get;
		}

		public virtual CategoryEntryData Category
		{
			get
			{
				// Built once from CategoryEntry on first read and reused afterwards.
				if (_categoryEntryData == null)
				{
					_categoryEntryData = new CategoryEntryData(CategoryEntry);
				}
				return _categoryEntryData;
			}
		}

		public virtual string Description
		{
			get;
		}

		public virtual MainStatisticsData MainStatisticsData
		{
			get;
		}

		public virtual StatisticsData StatisticsData
		{
			get;
		}

		public virtual CostData CostData
		{
			get;
		}

		public virtual LabelData LabelData
		{
			get;
		}

		public virtual string Shortcut
		{
			get;
		}

		/// <summary>
		/// A button that is inactive, or whose title is null or empty, is invalid, so DetailPanel
		/// will not show it and hides once it turns invalid.
		/// </summary>
		public bool IsValid => base.gameObject.activeSelf && !Title.IsNullOrEmpty();

		public override void OnPointerEnter(PointerEventData eventData)
		{
			base.OnPointerEnter(eventData);
			CGC.i.uiController.detailPanel.Show(this);
		}

		public override void OnPointerExit(PointerEventData eventData)
		{
			base.OnPointerExit(eventData);
			HideDetailPanel();
		}

		private void HideDetailPanel()
		{
			CGC.i.uiController.detailPanel.Hide();
		}
	}
}
