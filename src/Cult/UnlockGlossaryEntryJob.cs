/*
 * On activation, unlocks either a creed or a faction glossary entry, depending on the category;
 * other categories unlock nothing.
 */
using UnityEngine;

namespace Cult
{
    public class UnlockGlossaryEntryJob : Job
    {
        public GlossaryItemHeader.Category category;
        [Sirenix.OdinInspector.HideIf("CultTypeHideCondition")]
        public Cult.AvailableCults cultType;
        [Sirenix.OdinInspector.HideIf("CreedTypeHideCondition")]
        public Dogma.PossibleDogmas creedType;

        public UnlockGlossaryEntryJob() { }

        /// <summary>
        /// Used by the inspector to show cultType only for the Factions category;
        /// CreedTypeHideCondition does the same for creedType and Creeds.
        /// </summary>
        private bool CultTypeHideCondition()
        {
            return category != GlossaryItemHeader.Category.Factions;
        }

        private bool CreedTypeHideCondition()
        {
            return category != GlossaryItemHeader.Category.Creeds;
        }

        public override void activate()
        {
            base.activate();
            if (category == GlossaryItemHeader.Category.Creeds)
            {
                CGC.i.glossaryWindowController.UnlockCreedsGlossaryEntry(creedType);
            }
            else if (category == GlossaryItemHeader.Category.Factions)
            {
                CGC.i.glossaryWindowController.UnlockFactionGlossaryEntry(cultType);
            }
        }
    }
}
