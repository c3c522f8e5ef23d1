/*
 * Description panel for a glossary entry. InitializeItem stores the entry before calling
 * SetWriterText, and SetCallbacks wires the click, enter and exit handlers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
	public class GlossaryDescriptionPanel : DescriptionPanel
	{
		private GlossaryItem _myItem;

		/// <summary>
		/// Builds "&lt;translated new-entry label&gt;: &lt;name&gt;". A faction entry whose cult
		/// type matches the local player's cult uses the translation of its technical name; every
		/// other entry uses its displayed name.
		/// </summary>
		protected override string Description
		{
			get
			{
				BaseDescriptor baseDescriptor = _myItem.glossaryDescriptor;

				string nameToUse = string.Empty;

				if (baseDescriptor.glossaryEntryType == GlossaryItemHeader.Category.Factions && (baseDescriptor as FactionDescriptor).cultType == CGC.i.PlayersControler.localPlayer.Cult.cultObject.cultType)
				{
					nameToUse = GameFlowController.i.translationTool.GetText(baseDescriptor.technicalName);
				}
				else
				{
					nameToUse = baseDescriptor.DisplayedName;
				}

				string translatedText = GameFlowController.i.translationTool.GetText("Label|NewGlossaryEntry");

				string finalString = string.Format("{0}: {1}", translatedText, nameToUse);

				return finalString;
			}
		}

		internal void InitializeItem(GlossaryItem item)
		{
			_myItem = item;
			SetWriterText();
		}

		internal void SetCallbacks(Action<GlossaryItem> OnMouseClickTrigger, Action OnMouseEnterTrigger, Action OnMouseExitTrigger)
		{
			SetOnClickEvent(OnMouseClickTrigger);
			SetEventTriggers(OnMouseEnterTrigger, OnMouseExitTrigger);
		}

		private void SetOnClickEvent(Action<GlossaryItem> OnMouseClickTrigger)
		{
			// The lambda reads _myItem when the click happens, so the item passed is whichever one
			// InitializeItem stored last.
			MyButton.onClick.AddListener(() =>
				{
					OnMouseClickTrigger?.Invoke(_myItem);
				});
		}
	}
}
