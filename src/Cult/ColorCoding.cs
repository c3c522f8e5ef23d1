/*
 * Holds the game's palette as one editable asset, in nested serializable groups of colors for UI,
 * skills, tutorial holograms, resources, underground, buildings and per-team runtime use. Code
 * reads colors straight off these nested groups. Three helpers choose a color by cursor state or
 * by a cult's side. A ColorCodingManager registers itself on the asset when it wakes, and its
 * methods copy these values onto materials and particle systems. Editing a color here therefore
 * changes nothing on those targets until the matching manager method runs.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
	[CreateAssetMenu(fileName = "ColorCoding")]
	public class ColorCoding : ScriptableObject
	{
		/// <summary>
		/// Set by ColorCodingManager.Awake, so it is null until a manager has woken; Unity does not
		/// serialize an internal field, so it is never saved in the asset.
		/// </summary>
		internal ColorCodingManager colorCodingManager;
		
		public UI ui;
		public Skills skills;
		public Tutorial tutorial;
		public HoloMaterialisation holoMaterialisation;
		public Resources resources;
		public ColorsUsedInRuntime runtimeColors;
		public Underground underground;
		public Buildings buildings;
		
		public Color healColor;
		/// <summary>
		/// Turns on alpha and the HDR picker in the Inspector, so channels can go above 1 for
		/// emissive glow.
		/// </summary>
		[ColorUsage(true, true)]
		public Color selectedUnit;
		
		[System.Serializable]
		public class ColorsUsedInRuntime
		{
			public BuildingSelection buildingSelection;
			public PlayersColors playersColors;
			public UIColors uiColors;
			
			[System.Serializable]
			public class UIColors
			{
				public MouseOverCursorColors mouseOverCursorColors;
				public PressedCursorColors pressedCursorColors;

				/// <summary>
				/// Maps a cursor type and a pressed state to a color: a pressed cursor reads from
				/// pressedCursorColors and a hovering one from mouseOverCursorColors. For example,
				/// Attack with isPressed true returns pressedCursorColors.attack. A cursor type
				/// with no case here falls through and returns white.
				/// </summary>
				internal Color GetCursorColor(CursorManager.CursorType cursorType, bool isPressed)
				{
					Color result = Color.white;
					
					switch (cursorType)
					{
						case CursorManager.CursorType.Default:
							result = isPressed
								? pressedCursorColors.normal 
								: mouseOverCursorColors.normal;
							break;
						case CursorManager.CursorType.HealHealth:
							result = isPressed
								? pressedCursorColors.healHealth 
								: mouseOverCursorColors.healHealth;
							break;
						case CursorManager.CursorType.HealFaith:
							result = isPressed
								? pressedCursorColors.healFaith 
								: mouseOverCursorColors.healFaith;
							break;
						case CursorManager.CursorType.ActionActive:
							result = isPressed
								? pressedCursorColors.actionActive 
								: mouseOverCursorColors.actionActive;
							break;
						case CursorManager.CursorType.Attack:
							result = isPressed
								? pressedCursorColors.attack 
								: mouseOverCursorColors.attack;
							break;
						case CursorManager.CursorType.Convert:
							result = isPressed
								? pressedCursorColors.convert 
								: mouseOverCursorColors.convert;
							break;
						case CursorManager.CursorType.EarnMoney:
							result = isPressed
								? pressedCursorColors.earnMoney 
								: mouseOverCursorColors.earnMoney;
							break;
						case CursorManager.CursorType.EarnFaith:
							result = isPressed
								? pressedCursorColors.earnFaith 
								: mouseOverCursorColors.earnFaith;
							break;
					}

					return result;
				}

				/// <summary>
				/// Both sets carry the same eight fields, one for each case in GetCursorColor, so a
				/// new cursor type needs a field in each set and a new case.
				/// </summary>
				[System.Serializable]
				public class MouseOverCursorColors
				{
					public Color normal;
					public Color healHealth;
					public Color healFaith;
					public Color actionActive;
					public Color attack;
					public Color convert;
					public Color earnMoney;
					public Color earnFaith;
				}
					
				[System.Serializable]
				public class PressedCursorColors
				{
					public Color normal;
					public Color healHealth;
					public Color healFaith;
					public Color actionActive;
					public Color attack;
					public Color convert;
					public Color earnMoney;
					public Color earnFaith;
				}
			}

			[System.Serializable]
			public class BuildingSelection
			{
				public Color onHoverColor;
				public Color normalColor;
				public Color onHoverHQParticleColor;
				public Color normalHQParticleColor;
			}

			[System.Serializable]
			public class PlayersColors
			{
				/// <summary>
				/// These three are HDR values, unlike the primary, secondary and minimap colors
				/// below, which are plain.
				/// </summary>
				[ColorUsage(true, true)]
				public Color allyColor;
				[ColorUsage(true, true)]
				public Color neutralColor;
				[ColorUsage(true, true)]
				public Color enemyColor;
				
				public Color allyPrimaryColor;
				public Color allySecondaryColor;
				
				public Color enemyPrimaryColor;
				public Color enemySecondaryColor;
				
				public Color neutralPrimaryColor;
				public Color neutralSecondaryColor;
				
				public Color playerMinimapDistrictColor;
				public Color neutralMinimapDistrictColor;
				public Color enemyMinimapDistrictColor;
				
				public Color playerMinimapPointerColor;
				public Color enemyMinimapPointerColor;
				public Color neutralMinimapPointerColor;
				
				/// <summary>
				/// Checks neutral first, so a neutral cult never reaches the ally branch: neutral
				/// gives neutralPrimaryColor, the local player team gives allySecondaryColor, and
				/// any other cult gives enemyPrimaryColor.
				/// </summary>
				public Color CultColor(Cult cult)
				{
					Color result;
					
					if (cult.IsNeutral)
					{
						result = neutralPrimaryColor;
					}
					else if (cult.IsLocalPlayerTeam)
					{
						result = allySecondaryColor;
					}
					else
					{
						result = enemyPrimaryColor;
					}
					return result;
				}
			}
		}
		
		[System.Serializable]
		public class UI
		{
			public Color primaryColor;
			public Color secondaryColor;
			public Color unitSelected;
			public Color unitAttacked;

			public Color detailPanelBgDefault;
			public Color detailPanelBgDisabled;
			
			public ButtonColors buttonColors;
			public FontColors fontColors;
			public BarsColors barsColors;
			
			[System.Serializable]
			public class ButtonColors
			{
				public CultButtons cultButtons;
				
				public Color available;
				public Color selected;
				public Color blocked;
				public Color blockedDark;
				public Color availableDark;
				
				public Color menuIdle;
				public Color menuMouseOver;
				public Color menuClicked;
				public Color menuDisabled;
				
				[System.Serializable]
				public class CultButtons
				{
					public Color cooldown;
					public Color availableIdle;
					public Color availableMouseover;
					public Color availablePressed;
					
					public Color selectedIdle;
					public Color selectedMouseover;
					public Color selectedPressed;
					
					public Color disabledIdle;
					public Color disabledMouseover;
					public Color disabledPressed;
				}
			}

			[System.Serializable]
			public class FontColors
			{
				public Color header;
				public Color paragraph;
				public Color buttonDark;
				public Color buttonBright;
			}
			
			[System.Serializable]
			public class BarsColors
			{
				public Color allyHealth;
				public Color enemyHealth;
				public Color neutralHealth;
			
				public Color moneyResource;
				public Color faithResource;
			
				public Color conquer;
				/// <summary>
				/// The initializer gives a mid gray of 0.4 on each channel with alpha 1 to a newly
				/// created asset; a value saved in the asset overrides it on load.
				/// </summary>
				public Color grayed = new Color(0.4f, 0.4f, 0.4f);

				/// <summary>
				/// Uses the same order as CultColor (neutral, then local team, then enemy) and
				/// returns the matching health bar color.
				/// </summary>
				internal Color HealthColor(Cult cult)
				{
					Color result;
					
					if (cult.IsNeutral)
					{
						result = neutralHealth;
					}
					else if (cult.IsLocalPlayerTeam)
					{
						result = allyHealth;
					}
					else
					{
						result = enemyHealth;
					}
					return result;
				}
			}
		}

		[System.Serializable]
		public class Skills
		{
			/// <summary>
			/// Keeps a value saved under the old capitalized field name when the asset loads.
			/// </summary>
			[FormerlySerializedAs("Sermon")] 
			public Color sermon;
		}

		[System.Serializable]
		public class Tutorial
		{
			public Color holoGate;
			public Color holoLocator;
		}

		[System.Serializable]
		public class HoloMaterialisation
		{
			[ColorUsage(true, true)]
			public Color progressBar;
			public Color materialisationParticles;
		}

		[System.Serializable]
		public class Resources
		{
			/// <summary>
			/// ColorCodingManager.CryptoResources applies this to every material in its crypto
			/// list.
			/// </summary>
			public Color cryptoCurrency;
			public Color faith;
		}

		[System.Serializable]
		public class Underground
		{
			public Color logo;
			public Color defaultTimer;
			public Color blockedTimer;
		}

		[System.Serializable]
		public class Buildings
		{
			/// <summary>
			/// ColorCodingManager.ChangeBuildingsPrimaryColor copies these three onto its building
			/// primary materials.
			/// </summary>
			[ColorUsage(true, true)]
			public Color buildingPrimaryPlayer;
			[ColorUsage(true, true)]
			public Color buildingPrimaryNeutral;
			[ColorUsage(true, true)]
			public Color buildingPrimaryEnemy;
		}
	}
}
