/*
 * Keeps the timed and permanent status modifiers attached to one person. Modifiers are pooled
 * prefab instances spawned under the person, registered with its personStats and counted down in
 * CustomUpdate. Starting a modifier replaces any running one of the same type unless that one is
 * infinite. Init must find the PersonObject in a parent before anything else, so StartModifier and
 * StopModifier call it themselves if Start has not run yet. Non-prophets begin with the neutral
 * modifier.
 */
using System.Collections.Generic;
using System.Linq;
using Cult;
using UnityEngine;

namespace Cult
{
    public class ModifierController : MonoBehaviour, IUpdateable
    {
        public List<Modifier> modifiers = new List<Modifier>();
        [SerializeField]
        IsNeutral _isNeutralMod;

        PersonObject _personObject;
        PoolManager _poolManager;
        bool _alreadyInitialized;
        int _lastTime; //not used

        PoolManager PoolManager
        {
            get
            {
                if (_poolManager == null)
                {
                    _poolManager = CGC.i.poolManager;
                }

                return _poolManager;
            }
        }

        private void Start()
        {
            if (!_alreadyInitialized)
            {
                Init();
            }
        }

        public void Init()
        {
            // _personObject is set before the StartModifier call below, so that call's own null
            // check does not re-enter Init.
            _personObject = GetComponentInParent<PersonObject>();
            // Prophets start without the neutral modifier.
            if (!_personObject.IsProphet)
            {
                StartModifier(_isNeutralMod.modifierType);
            }

            _alreadyInitialized = true;
        }

        /// <param name="overrideTime">Time in seconds</param>
        internal void StartModifier(ModifierDescriptor.EModifierType modType, float? overrideTime = null)
        {
            if (_personObject == null)
            {
                Init();
            }

            // A running infinite modifier is left as it is and the request is ignored. Otherwise
            // the old one is stopped and a fresh one created, which restarts its timer. Example:
            // with Panic at 2 s left, StartModifier(Panic, 5f) ends with a new Panic whose
            // timeOfModifier is 5.
            Modifier modifier = FindModifier(modType);
            if (modifier != null && modifier.isInfinite)
            {
                return;
            }

            StopModifier(modType);
            CreateModifier(modType, overrideTime);

        }

        private Modifier FindModifier(ModifierDescriptor.EModifierType modifierType)
        {
            return modifiers.FirstOrDefault(x => x.modifierType == modifierType);
        }

        private void CreateModifier(ModifierDescriptor.EModifierType modType, float? overrideTime = null)
        {
            ModifierDescriptor descriptor = GameFlowController.i.PrefabsManager.modifierDescriptors.FindByType(modType);
            // The instance comes from the pool and is parented to the person's transform.
            var modifierObject = PoolManager.Spawn(descriptor.prefab, _personObject.transform);
            Modifier modifier = modifierObject.GetComponent<Modifier>();
            modifier.isInfinite = descriptor.isInfinite;
            // overrideTime wins when given, so 4f gives 4 seconds; null falls back to the
            // descriptor's duration.
            modifier.timeOfModifier =
                overrideTime == null ? descriptor.duration : overrideTime.Value;
            modifier.controller = this;
            modifier.Init(_personObject);
            _personObject.personStats.AddModifier(modifier);
            // The renderers under this controller, including the new modifier's, are handed to the
            // person.
            var renderers = GetComponentsInChildren<Renderer>();
            _personObject.AddToRenderers(renderers);
            modifier.OnStart();
            modifiers.Add(modifier);
        }

        internal void StopModifier(ModifierDescriptor.EModifierType modifierType)
        {
            if (_personObject == null)
            {
                Init();
            }

            Modifier mod = FindModifier(modifierType);

            if (mod != null)
            {
                // resetBuffs is set before the stats change. personStats loses only the first
                // match found, while the loop below despawns every list entry of that type.
                _personObject.resetBuffs = true;
                _personObject.personStats.RemoveModifier(mod);

                for (int i = modifiers.Count - 1; i >= 0; i--)
                {
                    if (modifiers[i].modifierType == modifierType)
                    {
                        PoolManager.Despawn(modifiers[i].gameObject);
                    }
                }
            }
        }

        internal bool HasModificator(ModifierDescriptor.EModifierType modifierType)
        {
            return FindModifier(modifierType) != null;
        }

        public void CustomUpdate()
        {
            // Iterates backwards, so entries leaving the list during the callbacks would not cause
            // later ones to be skipped. Infinite modifiers never count down. A finite one loses
            // Time.deltaTime per call while timeLeft is positive. Example: at 0.01 with a delta of
            // 0.016 it drops to -0.006, and on the next call OnStop and Deinitialize run.
            for (var i = modifiers.Count - 1; i >= 0; i--)
            {
                var mod = modifiers[i];
                if (mod.isInfinite == false)
                {
                    if (mod.timeLeft > 0)
                    {
                        mod.timeLeft -= Time.deltaTime;
                    }
                    else
                    {
                        mod.OnStop();
                        mod.Deinitialize();
                    }
                }
            }
        }
    }
}
