/*
 * Serializable collection of sprite assets set in the inspector: icons, border indicators, quest
 * icons for each quest type, dogma frames, a default glossary entry image and expand and collapse
 * button images.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class SpritesClass
    {
        //icons
        public Sprite whiteSquare;
        public Sprite Money;
        public Sprite Pray;

        //UI elements
        public Sprite damageBorderIndicator;
        public Sprite unitBorderIndicator;
        public Sprite questBorderIndicator;
        /// <summary>
        /// One icon for each kind of quest objective, from walking to destroying.
        /// </summary>
        public Sprite questIconWalk;
        public Sprite questIconAssassinate;
        public Sprite questIconPromote;
        public Sprite questIconConvert;
        public Sprite questIconConquer;
        public Sprite questIconTimer;
        public Sprite questIconResurrect;
        public Sprite questIconSurvive;
        public Sprite questIconDestroy;

        /// <summary>
        /// Normal and highlighted frames for dogma entries.
        /// </summary>
        public Sprite dogmaNormalFrame;
        public Sprite dogmaHighlightedFrame;

        public Sprite defaultGlossaryEntry;

        public Sprite expandButton;
        public Sprite collapseButton;
    }
}
