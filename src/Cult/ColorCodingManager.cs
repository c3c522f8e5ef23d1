/*
 * Pushes colors from the shared ColorCoding asset onto materials, particle systems and renderers
 * assigned in the Inspector. Awake fetches the asset from CGC.i and registers this component on
 * it. Each public method then copies one group of colors onto its targets, so Awake must run
 * before any of them. The writes go to Material assets and shared materials, so they reach every
 * object that uses those materials, not a single instance. Nothing here applies colors on its own;
 * callers decide when each group is refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
	public class ColorCodingManager : MonoBehaviour
	{
		public UI ui;
		public Resources resources;
		public VFX vfx;
		public BuildingPrimaryMaterials buildingPrimaryMaterials;
		public Material undergroundLogo;

		private ColorCoding _colorCoding;

		private void Awake()
		{
			// CGC.i.colorCoding must already be set when this wakes, or the next line throws a
			// null reference.
			_colorCoding = CGC.i.colorCoding;
			_colorCoding.colorCodingManager = this;
		}

		public void UiPrimary()
		{
			SetMaterialsColor(ui.uiPrimaryList, _colorCoding.ui.primaryColor);
		}
		
		public void UiSecondary()
		{
			SetMaterialsColor(ui.uiSecondaryList, _colorCoding.ui.secondaryColor);
		}

		public void UiFonts()
		{
			ui.fontHeaderMaterial.color = _colorCoding.ui.fontColors.header;
			ui.fontParagraphMaterial.color = _colorCoding.ui.fontColors.paragraph;
			// Uses the dark button font color; buttonBright is not applied by this method.
			ui.fontButtonMaterial.color = _colorCoding.ui.fontColors.buttonDark;
		}
		
		public void UiBars()
		{
			ColorCoding.UI.BarsColors barsColors = _colorCoding.ui.barsColors;
			ui.allyHealthBar.color = barsColors.allyHealth;
			ui.enemyHealthBar.color = barsColors.enemyHealth;
			ui.neutralHealthBar.color = barsColors.neutralHealth;
			
			ui.moneyResourceBar.color = barsColors.moneyResource;
			ui.faithResourceBar.color = barsColors.faithResource;
			
			ui.conquerBar.color = barsColors.conquer;
		}

		public void SkillSermonStart()
		{
			SetParticlesColor(vfx.skills.sermon.sermonStart, _colorCoding.skills.sermon);
		}
		
		public void SkillSermonEnd()
		{
			SetParticlesColor(vfx.skills.sermon.sermonEnd, _colorCoding.skills.sermon);
		}
		
		public void HoloGate()
		{
			SetParticlesColor(vfx.tutorial.holoGate, _colorCoding.tutorial.holoGate);
		}
		
		public void HoloLocator()
		{
			SetParticlesColor(vfx.tutorial.holoLocator, _colorCoding.tutorial.holoLocator);
		}
		
		public void HoloMaterialisationProgressBar()
		{
			SetSharedMaterialColor(vfx.holographicMaterialisation.progressBar, _colorCoding.holoMaterialisation.progressBar, "_node_3217"); // we can't change the HDR color with a particle system, so we need to use a renderer
		}

		public void HoloMaterialisationParticles()
		{
			SetParticlesColor(vfx.holographicMaterialisation.materialisationParticles, _colorCoding.holoMaterialisation.materialisationParticles);
		}

		public void CryptoResources()
		{
			SetMaterialsColor(resources.cryptoMaterialList, _colorCoding.resources.cryptoCurrency);
		}

		public void FaithResources()
		{
			SetMaterialsColor(resources.faithMaterialList, _colorCoding.resources.faith);
		}

		public void SelectedUnit()
		{
			// Only this one material is updated, and the HDR selectedUnit value goes into its main
			// color.
			vfx.selectedUnit.color = _colorCoding.selectedUnit;
		}

		public void Underground()
		{
			undergroundLogo.color = _colorCoding.underground.logo;
		}

		public void ChangeBuildingsPrimaryColor()
		{
			// Each material gets the matching player, neutral or enemy color, so all three
			// materials must be assigned.
			buildingPrimaryMaterials.buildingPrimaryPlayer.color = _colorCoding.buildings.buildingPrimaryPlayer;
			buildingPrimaryMaterials.buildingPrimaryNeutral.color = _colorCoding.buildings.buildingPrimaryNeutral;
			buildingPrimaryMaterials.buildingPrimaryEnemy.color = _colorCoding.buildings.buildingPrimaryEnemy;
		}
		
		/// <summary>
		/// Sets the main color of each material in list order. A null list throws. A null element
		/// throws when it is reached, and the materials before it keep their new color.
		/// </summary>
		private void SetMaterialsColor(List<Material> materialsList, Color color)
		{
			foreach (Material material in materialsList)
			{
				material.color = color;
			}
		}

		/// <summary>
		/// Sets the start color of the ParticleSystem on each object and skips objects that have
		/// none. Only particles emitted after this use the new color; particles already alive keep
		/// theirs.
		/// </summary>
		private void SetParticlesColor(List<GameObject> particlesList, Color color)
		{
			foreach (GameObject particules in particlesList)
			{
				ParticleSystem ps = particules.GetComponent<ParticleSystem>();
				if (ps != null)
				{
					ps.startColor = color;
				}
			}
		}

		/// <summary>
		/// Writes the color into the named property of each renderer's shared material, so every
		/// renderer that shares that material changes too. Objects with no Renderer are skipped.
		/// </summary>
		private void SetSharedMaterialColor(List<GameObject> particlesList, Color color, string propertyName)
		{
			foreach (GameObject particules in particlesList)
			{
				/* CHANGING THE HDR COEFFICIENT WITH A PARTICLE SYSTEM */
				Renderer m_ParticleRenderer = particules.GetComponent<Renderer>();
                if (m_ParticleRenderer != null)
				{
					m_ParticleRenderer.sharedMaterial.SetColor(propertyName, color);
				}
			}
		}
		
		[System.Serializable]
		public class UI
		{
			public List<Material> uiPrimaryList;
			public List<Material> uiSecondaryList;
			
			public Material fontHeaderMaterial;
			public Material fontParagraphMaterial;
			public Material fontButtonMaterial;

			public Material allyHealthBar;
			public Material enemyHealthBar;
			public Material neutralHealthBar;
			
			public Material moneyResourceBar;
			public Material faithResourceBar;
			
			public Material conquerBar;

			/// <summary>
			/// Makes the same choice as BarsColors.HealthColor (neutral first, then local team,
			/// then enemy) but returns the bar material instead of a color.
			/// </summary>
			internal Material CultHealthMaterial(Cult cult)
			{
				Material result;
				if (cult.IsNeutral)
				{
					result = neutralHealthBar;
				}
				else if (cult.IsLocalPlayerTeam)
				{
					result = allyHealthBar;
				}
				else
				{
					result = enemyHealthBar;
				}
				return result;
			}
		}

		[System.Serializable]
		public class Resources
		{
			public List<Material> cryptoMaterialList;
			public List<Material> faithMaterialList;
		}

		[System.Serializable]
		public class VFX
		{
			/// <summary>
			/// The lists hold GameObjects rather than components; each one is resolved to a
			/// ParticleSystem or a Renderer only when a color is applied.
			/// </summary>
			public Skills skills;
			public Tutorial tutorial;
			public HolographicMaterialisation holographicMaterialisation;
			
			public Material selectedUnit;
		}
		
		[System.Serializable]
		public class Sermon
		{
			/// <summary>
			/// Keeps references saved under the old capitalized names.
			/// </summary>
			[FormerlySerializedAs("SermonStart")] 
			public List<GameObject> sermonStart;
			[FormerlySerializedAs("SermonEnd")] 
			public List<GameObject> sermonEnd;
		}

		[System.Serializable]
		public class Skills
		{
			public Sermon sermon;
		}

		[System.Serializable]
		public class Tutorial
		{
			[FormerlySerializedAs("HoloGate")] 
			public List<GameObject> holoGate;
			[FormerlySerializedAs("HoloLocator")] 
			public List<GameObject> holoLocator;
		}

		[System.Serializable]
		public class HolographicMaterialisation
		{
			[FormerlySerializedAs("ProgressBar")] 
			public List<GameObject> progressBar;
			[FormerlySerializedAs("MaterialisationParticles")] 
			public List<GameObject> materialisationParticles;
		}

		[System.Serializable]
		public class BuildingPrimaryMaterials
		{
			public Material buildingPrimaryPlayer;
			public Material buildingPrimaryNeutral;
			public Material buildingPrimaryEnemy;
		}
	}
}
