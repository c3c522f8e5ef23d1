/*
 * Groups inspector-assigned asset references into serializable classes, so that one field on a
 * component can hold all the cursor textures, the unit pointer objects or the UI prefabs. The
 * classes have no behavior. Each field is a plain reference that Unity serializes and other code
 * reads directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    [Serializable]
    public class CursorTextures
    {
        public Texture2D cursorDefault;
        public Texture2D cursorActionActive;
        public Texture2D cursorAttack;
        public Texture2D cursorConvert;
        public Texture2D cursorHealHealth;
        public Texture2D cursorHealFaith;
        public Texture2D cursorEarnResources;
    }

    [Serializable]
    public class UnitPointers
    {
        public GameObject defaultUnit;
        public GameObject attackUnit;
        public GameObject convertUnit;
        public GameObject healUnit;
        public GameObject conquerBuilding;
        public GameObject earnBuilding;
        public GameObject prayBuilding;
    }

    [Serializable]
    public class UIObjects
    {
        [Serializable]
        public class Bars
        {
            public UnitBars unitBars;
            public DestructibleBars destructibleBars;
            public DestructibleBars hqBars;
            public ConquerableBuildingBars conquerableBuildingBars;
            public TempleBars templeBars;
            public MineBars mineBars;
        }
        
        public Bars bars;

        /// <summary>
        /// Prefab references for UI elements such as info panels, tutorial pointers and panels,
        /// quest windows, glossary entries and list items.
        /// </summary>
        public MinionInfo minionPrefab;
        public SquadInfo squadPrefab;
        public LobbyPlayerUIPanel lobbyPlayerUI;
        public GameObject questPanel;
        public GameObject descriptor;
        public GameObject descriptorBig;
        public CultButton cultButton;
        public CultButton strategyCultButton;
        public GameObject DialogBox;
        public TypeInfo typeInfo;
        public Image borderIndicator;
        public GameObject mapPointer;
        public GameObject questMapPointer;
        public GameObject pointingCircle;
        public GameObject beingConqueredParticle;
        public BuffInfo buffInfo;
        public LevelItem levelItem;
        public GameObject bumperLeft;
        public GameObject bumperRight;
        public GameObject chooseMainDogmatWindow;
        public GameObject tutorialPointerWorldSpace;
        public GameObject tutorialPointerScreenSpace;
        public GameObject tutorialPanelWorldSpace;
        public GameObject tutorialPanelScreenSpace;
        public QuestReceivedWindow questReceivedWindow;
        public QuestCompletedWindow questCompletedWindow;
        public BuildingPeopleCounter buildingPeopleCounter;
        public GameObject tutorialSelectionPointer;
        public GlossaryItemHeader glossaryItemHeader;
        public GlossaryItem glossaryItem;
        public ShortcutItem shortcutItem;
        public LoadItem loadItem;
        public GlossaryDescriptionPanel glossaryDescription;
        public NotificationPanel notificationPanelPrefab;
    }
}
