/*
 * Holds the shared editor-set data of a game descriptor and resolves its display texts through the
 * translation tool. Each text property builds a pipe-separated key from the translation category
 * and the technical name, then asks GameFlowController's translation tool for it. When the tool
 * hands the key back unchanged, the property logs an error and falls back to the serialized field.
 * Promotion descriptors are keyed by the unit type they promote to instead.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class BaseDescriptor
    {
        /// <summary>
        /// These attributes let values serialized under the names isUsedInGame or hidden load into
        /// this field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("isUsedInGame")]
        [UnityEngine.Serialization.FormerlySerializedAs("hidden")]
        public bool isNotUsedInGame;

        [Space(10)]
        public GlossaryItemHeader.Category glossaryEntryType;

        public enum DescriptorTypeForTranslations
        {
            Building,
            Prop,
            Character,
            Unit,
            Cult,
            Dogma,
            Unlock,
            Promotion,
            Skill,
            Strategy,
            Status,
            Glossary,
        }
        public DescriptorTypeForTranslations typeForTranslations;
        public bool hasNoTranslation;
        public Sprite icon;
        public string technicalName;

        [SerializeField]
        private string displayName;
        [SerializeField]
        private string description;
        [SerializeField]
        private string mechanicDescription;

        public virtual string DisplayedName
        {
            get
            {
                // For example, a Unit descriptor with technical name Zealot asks for
                // "Unit|Zealot|Name".
                string translationEntry = $"{typeForTranslations}|{technicalName}|Name";

                string s = GameFlowController.i.translationTool.GetText(translationEntry);

                // The tool returns the key itself when no entry exists, so equality means the
                // translation is missing.
                if (s == translationEntry)
                {
                    Debug.LogError($"DisplayedName: there is no translation entry for {translationEntry}");
                    return displayName;
                }

                return s;
            }
        }

        public string GetDescription
        {
            get
            {
                // Desc2 holds the description text; for promotions the key uses the target unit
                // type, read from this descriptor as an ActionDescriptor.
                string translationEntry = typeForTranslations == DescriptorTypeForTranslations.Promotion ? $"Unit|{(this as ActionDescriptor).promotingToUnitType}|Desc2" : $"{typeForTranslations}|{technicalName}|Desc2";

                string s = GameFlowController.i.translationTool.GetText(translationEntry);

                if (s == translationEntry)
                {
                    Debug.LogError($"GetDescription: there is no translation entry for {translationEntry}");
                    return description;
                }

                return s;
            }
        }

        public virtual string GetMechanicDescription
        {
            get
            {
                // Same lookup as GetDescription, but the Desc1 suffix serves the mechanic
                // description.
                string translationEntry = typeForTranslations == DescriptorTypeForTranslations.Promotion ? $"Unit|{(this as ActionDescriptor).promotingToUnitType}|Desc1" : $"{typeForTranslations}|{technicalName}|Desc1";

                string s = GameFlowController.i.translationTool.GetText(translationEntry);

                if (s == translationEntry)
                {
                    Debug.LogError($"GetMechanicDescription: there is no translation entry for {translationEntry}");
                    return mechanicDescription;
                }

                return s;
            }
        }
    }
}
