/*
 * Base for pooled status effects on a PersonObject. Init binds the modifier to a person and resets
 * its remaining time, and it must run before any member that reads the person or the stats.
 * Modifie applies the effect to the person's statistics, and OnStart and OnStop are hooks for
 * entering and leaving the effect. Deinitialize removes the modifier from the stats, flags buffs
 * for reset and returns the object to the pool.
 */
using UnityEngine;

namespace Cult
{
	public abstract class Modifier : MonoBehaviour
	{
		public float timeOfModifier;

		public Transform parent;

		/// <summary>
		/// Reset to timeOfModifier on each Init.
		/// </summary>
		public float timeLeft;

		public bool shouldBeDisplayed = true;

		public bool isInfinite;

		public bool spawnInWorld = true;

		public ModifierController controller;

		public string description;

		public Sprite icon;

		public ModifierDescriptor.EModifierType modifierType;

		private PoolManager _poolManager;

		private ModifierDescriptor _modifierDescriptors;

		private GameMechanicsParameters.EconomyParameters _economyParameters;

		/// <summary>
		/// Set only by Init; PersonObject and PersonStats depend on it.
		/// </summary>
		private PersonObject _personObject;

		protected PoolManager PoolManager
		{
			get
			{
				if ((Object)_poolManager == (Object)null)
				{
					_poolManager = CGC.i.poolManager;
				}
				return _poolManager;
			}
		}

		protected ModifierDescriptor ModifierDescriptor
		{
			get
			{
				if (_modifierDescriptors == null)
				{
					// Looked up once by modifierType, so a later change of modifierType does not
					// refresh it.
					_modifierDescriptors = GameFlowController.i.PrefabsManager.modifierDescriptors.FindByType(modifierType);
				}
				return _modifierDescriptors;
			}
		}

		protected PersonObject PersonObject => _personObject;

		protected Statistics PersonStats => _personObject.personStats;

		internal void Init(PersonObject personObject)
		{
			_personObject = personObject;
			// When not spawned in the world, the modifier attaches under parent at that parent's
			// origin.
			if (!spawnInWorld)
			{
				((Component)this).transform.SetParent(parent);
				((Component)this).transform.localPosition = Vector3.zero;
			}
			timeLeft = timeOfModifier;
		}

		internal void Deinitialize()
		{
			// Stats drop this modifier first, the person is then told to rebuild buffs and
			// recompute statistics, and only after that is the object despawned.
			PersonStats.RemoveModifier(this);
			_personObject.resetBuffs = true;
			_personObject.StatisticsChanged();
			PoolManager.Despawn(((Component)this).gameObject);
		}

		private void OnDisable()
		{
			// Whenever the component is disabled, it leaves its controller's list, if it has a
			// controller.
			if ((Object)controller != (Object)null)
			{
				controller.modifiers.Remove(this);
			}
		}

		public virtual void Modifie()
		{
			// The default effect adds the descriptor's statistics; overrides that don't call base
			// replace it.
			PersonStats.AddStats(ModifierDescriptor.modifiedStatistics);
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnStop()
		{
		}
	}
}
