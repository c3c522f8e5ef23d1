/*
 * Holds per-map scene data and the table of modifier descriptors. MapProperties registers itself
 * on CGC in Awake and collects the DefencePoint components beneath it, and ShowGizmos and
 * HideGizmos forward to those points. Outside play mode both methods collect the points again
 * first, because the array is filled in Awake. ModifierDescriptors gathers its nineteen serialized
 * descriptor fields into a dictionary keyed by each descriptor's own modifierType, which lookups
 * by type and by Modifier rely on.
 */
using System.Linq;
using Cult;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class MapProperties : MonoBehaviour
    {
        private void Awake()
        {
            CGC.i.mapProperties = this;
            InitializeDefencePoints();
        }

        internal AI.DefencePoint[] defencePoints;

        void InitializeDefencePoints()
        {
            // Only active children are found, since includeInactive is not passed.
            defencePoints = GetComponentsInChildren<AI.DefencePoint>();
        }

        /// <summary>
        /// gizmosOwner is passed unchanged to every defence point.
        /// </summary>
        public void ShowGizmos(NetworkUI.EPlayersSlots gizmosOwner)
        {
            if (!Application.isPlaying)
            {
                InitializeDefencePoints();
            }
            foreach (var defensePoint in defencePoints)
            {
                defensePoint.SpawnGizmos(gizmosOwner);
            }
        }

        public void HideGizmos()
        {
            if (!Application.isPlaying)
            {
                InitializeDefencePoints();
            }
            foreach (var defensePoint in defencePoints)
            {
                defensePoint.HideGizmos();
            }
        }
    }
    #region ModifierDescriptors

    [System.Serializable]
    public class ModifierDescriptors : Descriptors<ModifierDescriptor.EModifierType, ModifierDescriptor>
    {
        public ModifierDescriptor Neutral;
        public ModifierDescriptor Panic;
        public ModifierDescriptor Stuned;
        public ModifierDescriptor Berserk;
        public ModifierDescriptor DuringConvert;
        public ModifierDescriptor DuringAction;
        public ModifierDescriptor SiegeMode;
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the field name Insane when assets load.
        /// </summary>
        [FormerlySerializedAs("Insane")]
        public ModifierDescriptor Insanity;
        public ModifierDescriptor FaithBuff;
        public ModifierDescriptor StrengthBuff;
        public ModifierDescriptor ConvertingResistanceBuff;
        public ModifierDescriptor ProphetAura;
        public ModifierDescriptor NanoFibers;
        public ModifierDescriptor FavoringGaze;
        public ModifierDescriptor GodIsWithUs;
        public ModifierDescriptor Absolution;
        public ModifierDescriptor ActivityBuff;
        public ModifierDescriptor SectorBuff;
        public ModifierDescriptor SectorDebuff;
        
        
        /// <summary>
        /// Every field must be assigned and carry a distinct modifierType. ToDictionary throws on a
        /// repeated key, and an unassigned descriptor fails in the key selector. The key comes from
        /// the descriptor rather than the field, so a descriptor placed in the wrong field is still
        /// found under its own type.
        /// </summary>
        override public void Add()
        {
            var descriptorsList = new System.Collections.Generic.List<ModifierDescriptor>();
            descriptorsList.Add( Neutral );
            descriptorsList.Add( Panic );
            descriptorsList.Add( Stuned );
            descriptorsList.Add( Berserk );
            descriptorsList.Add( DuringConvert );
            descriptorsList.Add( DuringAction );
            descriptorsList.Add( SiegeMode );
            descriptorsList.Add( Insanity );
            descriptorsList.Add( FaithBuff );
            descriptorsList.Add( StrengthBuff );
            descriptorsList.Add( ConvertingResistanceBuff );
            descriptorsList.Add( ProphetAura );
            descriptorsList.Add( NanoFibers );
            descriptorsList.Add( FavoringGaze );
            descriptorsList.Add( GodIsWithUs );
            descriptorsList.Add( Absolution );
            descriptorsList.Add( ActivityBuff );
            descriptorsList.Add( SectorBuff );
            descriptorsList.Add( SectorDebuff );

            DescriptorsDictionary = descriptorsList.ToDictionary(descriptor => descriptor.modifierType, descriptor => descriptor);
        }

        internal void InitializeDescriptors()
        {
            foreach (var modifierDescriptor in ListOfDescriptors)
            {
                modifierDescriptor.Initialize();
            }
        }

        /// <summary>
        /// Looks up by the modifier's modifierType, so any modifier instance maps to the single
        /// descriptor for its type.
        /// </summary>
        public ModifierDescriptor Find(Modifier mod)
        {
            return FindByType(mod.modifierType);
        }
    }
    #endregion
}
