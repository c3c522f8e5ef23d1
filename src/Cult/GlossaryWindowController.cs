/*
 * Builds the in-game glossary and keeps its entries in step with what the player has discovered.
 * Initialize fills a lookup of category names, creates one header per category other than None,
 * and creates one item per usable descriptor from five descriptor sets, skipping repeated
 * displayed names. Entries are unlocked when a map object is first seen, when the local player
 * unlocks a dogma, through the internal unlock methods, and once for every descriptor already
 * stored in user progress. A first unlock shows a timed popup. Enabling the window collapses all
 * categories and opens the first one that has unlocked items, and selecting an item fills the text
 * and image panes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cult.LevelBuilding;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Cult
{
    public class GlossaryWindowController : MonoBehaviour
    {
        /// <summary>
        /// Both the category headers and the items are instantiated as children of this transform.
        /// </summary>
        [SerializeField] private Transform _content;

        [SerializeField] private Text _glossaryItemName;
        [SerializeField] private Text _firstDescription;
        [SerializeField] private Text _secondDescription;

        /// <summary>
        /// _none is not put into the category name lookup; it is passed to every GlossaryItem's
        /// Initialize instead.
        /// </summary>
        [SerializeField]
        [Header("Category names")]
        private string _none;
        [SerializeField] private string _creeds;
        [SerializeField] private string _dogma;
        [SerializeField] private string _characters;
        [SerializeField] private string _factions;
        [SerializeField] private string _skills;
        [SerializeField] private string _structures;
        [SerializeField] private string _units;

        /// <summary>
        /// Entries are matched by item Name against a descriptor's DisplayedName, both when
        /// creating items and when unlocking them, so two descriptors with the same displayed name
        /// resolve to one item.
        /// </summary>
        private readonly List<GlossaryItem> _existingItems = new List<GlossaryItem>();
        /// <summary>
        /// Filled once by CreateCategoryNamesDictionary; CreateGlossaryCategories reads it with the
        /// indexer, which throws KeyNotFoundException for any non-None category that has no name
        /// here.
        /// </summary>
        private readonly Dictionary<GlossaryItemHeader.Category, string> _categoryNames = new Dictionary<GlossaryItemHeader.Category, string>();
        /// <summary>
        /// Headers are held in the order Enum.GetNames returns the categories, and
        /// OpenFirstAvaliableCategory relies on that order.
        /// </summary>
        private readonly List<GlossaryItemHeader> _glossaryCategories = new List<GlossaryItemHeader>();

        private GameMechanicsParameters.TimePeriods _timePeriods;
        /// <summary>
        /// Cached on first read, so GameFlowController must be available by the time a notification
        /// is first shown.
        /// </summary>
        private GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }

                return _timePeriods;
            }
        }

        [SerializeField] private Image _imageForBuildingsAndUnits;
        [SerializeField] private Image _imageForCreeds;
        [SerializeField] private Image _imageForSkillsAndDogmas;
        
        internal GlossaryItem currentlySelectedItem;
        
        /// <summary>
        /// Returns true for underground entrance spawner buildings and for any descriptor in the
        /// Creeds or Factions category, and false otherwise. For example, a faction descriptor
        /// gives true. The descriptor must not be null, because its category is read directly.
        /// </summary>
        internal static bool CheckIfShouldSwapDescriptions(BaseDescriptor baseDescriptor)
        {
            bool swapDescriptions = false;

            
            BuildingTypeDescriptor buildingTypeDescriptor = baseDescriptor as BuildingTypeDescriptor;
            if (buildingTypeDescriptor != null && buildingTypeDescriptor.type == BuildingTypeDescriptor.TypesOfBuildings.UndergroundEntranceSpawner)
            {
                swapDescriptions = true;
            }
            
            
            if (baseDescriptor.glossaryEntryType == GlossaryItemHeader.Category.Creeds ||
                baseDescriptor.glossaryEntryType == GlossaryItemHeader.Category.Factions)
            {
                swapDescriptions = true;
            }
            

            return swapDescriptions;
        }

        /// <summary>
        /// Linear search that returns the first header of the given category, or null when none
        /// matches.
        /// </summary>
        internal GlossaryItemHeader GetGlossaryHeaderOfType(GlossaryItemHeader.Category type)
        {
            foreach (GlossaryItemHeader header in _glossaryCategories)
            {
                if (header.category == type)
                {
                    return header;
                }
            }

            return null;
        }
        
        /// <summary>
        /// The order matters. Names must exist before headers look them up, and all items must
        /// exist before they are sorted or unlocked. Callbacks are registered before the stored
        /// unlocks are replayed, and a replayed entry that progress already reports as unlocked
        /// gets no popup.
        /// </summary>
        internal void Initialize()
        {
            CGC.i.glossaryWindowController = this;

            CreateCategoryNamesDictionary();
            CreateGlossaryCategories();
            CreateGlossaryItems();

            CGC.i.PersonManager.RegisterOnMapObjectBeingSeen(OnObjectBeingSeen);
            CGC.i.PlayersControler.localPlayer.DogmaManager.RegisterOnPlayerDogmaUnlock(UnlockDogmaGlossaryEntry);

            foreach (BaseDescriptor baseDescriptor in CGC.i.userProgress.UnlockedGlosaryDescriptors)
            {
                TryToUnlockGlossaryEntry(baseDescriptor);
            }
        }

        private void CreateCategoryNamesDictionary()
        {
            // The guard stops a repeated call from adding duplicate keys, which Dictionary.Add
            // would reject with an ArgumentException.
            if (!_categoryNames.Any())
            {
                _categoryNames.Add(GlossaryItemHeader.Category.Characters, _characters);
                _categoryNames.Add(GlossaryItemHeader.Category.Creeds, _creeds);
                _categoryNames.Add(GlossaryItemHeader.Category.Dogma, _dogma);
                _categoryNames.Add(GlossaryItemHeader.Category.Factions, _factions);
                _categoryNames.Add(GlossaryItemHeader.Category.Skills, _skills);
                _categoryNames.Add(GlossaryItemHeader.Category.Structures, _structures);
                _categoryNames.Add(GlossaryItemHeader.Category.Units, _units);
            }
        }

        private void CreateGlossaryCategories()
        {
            // Each enum name is parsed back into its value, and None is skipped, so every other
            // category gets exactly one header.
            string[] glossaryItemsNames = Enum.GetNames(typeof(GlossaryItemHeader.Category));

            foreach (string glossaryItemName in glossaryItemsNames)
            {
                GlossaryItemHeader.Category category = (GlossaryItemHeader.Category)Enum.Parse(typeof(GlossaryItemHeader.Category), glossaryItemName);

                if (GlossaryItemHeader.Category.None != category)
                {
                    GlossaryItemHeader item = Instantiate(GameFlowController.i.PrefabsManager.UI.glossaryItemHeader, _content);
                    item.Initialize(category, _categoryNames[category]);

                    _glossaryCategories.Add(item);
                }
            }
        }

        /// <summary>
        /// The sets are processed in a fixed order. When two descriptors share a displayed name,
        /// the one from the earlier set keeps the item, so a dogma beats an action with the same
        /// name. Sorting runs once, after all sets are added.
        /// </summary>
        private void CreateGlossaryItems()
        {
            DogmaDescriptors dogmaDescriptors = GameFlowController.i.PrefabsManager.dogmaDescriptors;
            CreateGlossaryItems(dogmaDescriptors.ListOfDescriptors);

            ActionDescriptors actionDescriptors = GameFlowController.i.PrefabsManager.actionDescriptors;
            CreateGlossaryItems(actionDescriptors.ListOfDescriptors);

            FactionDescriptors factionDescriptors = GameFlowController.i.PrefabsManager.factionDescriptors;
            CreateGlossaryItems(factionDescriptors.ListOfDescriptors);

            PersonDescriptors personDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors;
            CreateGlossaryItems(personDescriptors.ListOfDescriptors);

            BuildingDescriptors buildingDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors;
            CreateGlossaryItems(buildingDescriptors.ListOfDescriptors);

            SortGlossaryItems();
        }

        /// <summary>
        /// The try/catch around each descriptor means one failing descriptor is logged while the
        /// rest still get their items.
        /// </summary>
        private void CreateGlossaryItems(IEnumerable<BaseDescriptor> descriptors)
        {
            foreach (BaseDescriptor baseDescriptor in descriptors)
            {
                try
                {
                    CreateGlossaryItem(baseDescriptor);
                }
                catch (Exception e)
                {
                    Debug.LogError($"GlossaryItem Cant be created {baseDescriptor.DisplayedName}");
                    Debug.LogException(e);
                }
            }
        }

        private void CreateGlossaryItem(BaseDescriptor glossaryDescriptor)
        {
            // A descriptor is skipped if it is null, marked as not used in game, in category None,
            // or has a displayed name that already has an item.
            if (glossaryDescriptor != null &&
                !glossaryDescriptor.isNotUsedInGame &&
                !GlossaryItemHeader.Category.None.Equals(glossaryDescriptor.glossaryEntryType) &&
                !_existingItems.Any(item => item.Name.Equals(glossaryDescriptor.DisplayedName)))
            {
                GlossaryItem item = Instantiate(GameFlowController.i.PrefabsManager.UI.glossaryItem, _content);
                if (item != null)
                {
                    // Category and descriptor are assigned before Initialize is called on the new
                    // item.
                    item.Category = glossaryDescriptor.glossaryEntryType;
                    item.glossaryDescriptor = glossaryDescriptor;
                    item.Initialize(_none);
                    _existingItems.Add(item);
                }
            }
        }

        private void SortGlossaryItems()
        {
            foreach (GlossaryItemHeader glossaryItemHeader in _glossaryCategories)
            {
                glossaryItemHeader.Sort();
            }
        }

        /// <summary>
        /// A single sighting unlocks two entries: the object's own entry and the entry for the
        /// faction of its cult. onMapObject.Cult must not be null.
        /// </summary>
        private void OnObjectBeingSeen(OnMapObject onMapObject)
        {
            UnlockUnitGlossaryEntry(onMapObject);
            UnlockFactionGlossaryEntry(onMapObject.Cult.cultObject.cultType);
        }
        
        private void UnlockUnitGlossaryEntry(OnMapObject onMapObject)
        {
            BaseDescriptor onMapObjectDescriptor = GameFlowController.i.PrefabsManager.FindOnMapObjectDescriptorForGlossary(onMapObject);
            TryToUnlockGlossaryEntry(onMapObjectDescriptor);
        }
        
        internal void UnlockFactionGlossaryEntry(Cult.AvailableCults faction)
        {
            FactionDescriptor factionDescriptor = GameFlowController.i.PrefabsManager.factionDescriptors.FindByType(faction);
            TryToUnlockGlossaryEntry(factionDescriptor);
        }
        
        private void UnlockDogmaGlossaryEntry(Dogma.PossibleDogmas dogmaType)
        {
            DogmaDescriptor dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaType);
            TryToUnlockGlossaryEntry(dogmaDescriptor);
        }
        
        /// <summary>
        /// Creeds are looked up in the same dogma descriptor set as dogmas; which glossary category
        /// they appear under comes from each descriptor's glossaryEntryType.
        /// </summary>
        internal void UnlockCreedsGlossaryEntry(Dogma.PossibleDogmas creed)
        {
            DogmaDescriptor creedDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(creed);
            TryToUnlockGlossaryEntry(creedDescriptor);
        }

        internal void UnlockSkillGlossaryEntry(ActionDescriptor descriptor)
        {
            TryToUnlockGlossaryEntry(descriptor);
        }

        /// <summary>
        /// In skirmish maps nothing is ever unlocked, and null descriptors or descriptors in
        /// category None are ignored. The popup and the progress write happen only on a first
        /// unlock. The item is re-initialised from the stored entry and unlocked on every call, so
        /// replaying an unlock is harmless. A descriptor with no matching item, for example one
        /// filtered out at creation, only logs an error.
        /// </summary>
        private void TryToUnlockGlossaryEntry(BaseDescriptor descriptor)
        {
            if(!CGC.i.mapSettings.isSkirmish && descriptor != null && !GlossaryItemHeader.Category.None.Equals(descriptor.glossaryEntryType)){
                GlossaryItem glossaryItem = _existingItems.FirstOrDefault(g => g.Name.Equals(descriptor.DisplayedName));
                if (glossaryItem != null)
                {
                    UserProgress.GlossaryEntry entry = CGC.i.userProgress.GlossaryEntrie(descriptor);
                    if (!CGC.i.userProgress.GlosaryEntrieIsUnlocked(descriptor))
                    {
                        ShowNotification(glossaryItem);
                        entry = CGC.i.userProgress.UnlockGlossaryEntry(descriptor);
                    }

                    glossaryItem.InitializeGlossaryEntry(entry);
                    glossaryItem.Unlock();
                }
                else
                {
                    Debug.LogError($"No glossary entry found: {descriptor.DisplayedName}");
                }
            }
        }

        /// <summary>
        /// The popup goes under the quest panel parent, and clicking it opens the glossary at this
        /// item. The hide timer runs on CGC.i rather than on this component, so it does not depend
        /// on the glossary window's GameObject being active.
        /// </summary>
        private void ShowNotification(GlossaryItem glossaryItem)
        {
            var entryReceivedPanel = Instantiate(GameFlowController.i.PrefabsManager.UI.glossaryDescription, CGC.i.QuestsUIControler.questPanelParent);
            entryReceivedPanel.questTypeIcon.sprite = GameFlowController.i.PrefabsManager.Sprites.defaultGlossaryEntry;
            entryReceivedPanel.InitializeItem(glossaryItem);
            entryReceivedPanel.SetCallbacks(OnMouseClickedNotification, null, null);
            CGC.i.StartCoroutine(HideAfter(entryReceivedPanel, TimePeriods.glossaryNotification));
        }

        /// <summary>
        /// The timer advances only outside cutscenes, so a 5 second setting with a 1 second
        /// cutscene in between stays up about 6 seconds. With &lt;= the loop ends only once the
        /// timer passes the limit. HideMe is called first, and the object is destroyed 2 seconds
        /// later.
        /// </summary>
        private IEnumerator HideAfter(GlossaryDescriptionPanel entryReceivedPanel, float time)
        {
            float timer = 0;
            while (timer <= time)
            {
                var deltaTime = Time.deltaTime;
                if (!CutsceneController.instance.duringCutscene)
                {
                    timer += deltaTime;
                }
                yield return new WaitForSeconds(deltaTime);
            }
            entryReceivedPanel.HideMe();
            Destroy(entryReceivedPanel.gameObject, 2.0f);
        }

        /// <summary>
        /// The categories are collapsed and their badges cleared before the first category with
        /// unlocked items is opened. Header badges are then rebuilt from the items.
        /// </summary>
        private void OnEnable()
        {
            MinimiseCategories();
            HideNotificationCategories();
            OpenFirstAvaliableCategory();
            ShowNotifications();
        }

        private void MinimiseCategories()
        {
            foreach (GlossaryItemHeader glossaryItemHeader in _glossaryCategories)
            {
                glossaryItemHeader.Close();
            }
        }

        private void HideNotificationCategories()
        {
            foreach (GlossaryItemHeader glossaryItemHeader in _glossaryCategories)
            {
                glossaryItemHeader.HideNotification();
            }
        }

        /// <summary>
        /// TryToShowNotification is called on every item, even after its category has a badge, so
        /// each item gets its own chance to show. A header's badge is turned on at most once per
        /// category.
        /// </summary>
        private void ShowNotifications()
        {
            List<GlossaryItemHeader.Category> categoriesWithNotification = new List<GlossaryItemHeader.Category>();
            foreach (GlossaryItem glossaryItem in _existingItems)
            {
                bool isUnlocked = glossaryItem.TryToShowNotification();
                if (isUnlocked && !categoriesWithNotification.Contains(glossaryItem.Category))
                {
                    var header = _glossaryCategories.First(cat => cat.category == glossaryItem.Category);
                    header.ShowNotification();
                    categoriesWithNotification.Add(header.category);
                }
            }
        }

        /// <summary>
        /// The first header in category order that has unlocked items is opened, and its first
        /// unlocked item is selected. If no category has any, all three image slots are hidden.
        /// </summary>
        private void OpenFirstAvaliableCategory()
        {
            if ((_glossaryCategories != null) && (_glossaryCategories.Count > 0))
            {
                GlossaryItemHeader glossaryItemHeader = _glossaryCategories
                    .FirstOrDefault(
                        category => category.HasAnyUnlockedItems()
                        );

                if (glossaryItemHeader != null)
                {
                    glossaryItemHeader.Open();
                    glossaryItemHeader.SelectFirstUnlockedItem();
                }
                else
                {
                    _imageForBuildingsAndUnits.gameObject.SetActive(false);
                    _imageForCreeds.gameObject.SetActive(false);
                    _imageForSkillsAndDogmas.transform.parent.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Does nothing when the game cannot pause. After the window is shown, categories are
        /// collapsed again, so only the item's category is open when the item is clicked.
        /// </summary>
        private void OnMouseClickedNotification(GlossaryItem item)
        {
            if (CGC.i.uiController.CanPause)
            {
                CGC.i.uiController.ShowGlossaryWindow();
                MinimiseCategories();
                GlossaryItemHeader header = CategoryHeader(item.Category);
                header.Open();
                item.Click();
            }
        }

        /// <summary>
        /// List.Find returns null when no header has this category.
        /// </summary>
        private GlossaryItemHeader CategoryHeader(GlossaryItemHeader.Category category)
        {
            return _glossaryCategories.Find(
                header =>
                {
                    return header.category == category;
                });
        }

        /// <summary>
        /// Does nothing until an item has been selected.
        /// </summary>
        internal void ShowDefaultDescription()
        {
            if (currentlySelectedItem != null)
            {
                ShowDescription(currentlySelectedItem);
            }
        }

        internal void ShowDescription(GlossaryItem item)
        {
            _glossaryItemName.text = item.Name;
            _firstDescription.text = item.FirstDescription;
            _secondDescription.text = item.SecondDescription;
            FillImage(item);
        }

        /// <summary>
        /// All three slots are hidden first, so at most one shows. The skills and dogma image is
        /// toggled through its parent object. When the mechanics flag is off, all slots stay
        /// hidden. Any category not listed, such as None, clears all three sprites.
        /// </summary>
        private void FillImage(GlossaryItem item)
        {
            _imageForBuildingsAndUnits.gameObject.SetActive(false);
            _imageForCreeds.gameObject.SetActive(false);
            _imageForSkillsAndDogmas.transform.parent.gameObject.SetActive(false);

            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.showGlossaryImages)
            {
                switch (item.Category)
                {
                    case GlossaryItemHeader.Category.Characters:
                    case GlossaryItemHeader.Category.Structures:
                    case GlossaryItemHeader.Category.Units:
                        _imageForBuildingsAndUnits.sprite = item.Image;
                        _imageForBuildingsAndUnits.gameObject.SetActive(true);
                        break;
                    case GlossaryItemHeader.Category.Creeds:
                    case GlossaryItemHeader.Category.Factions:
                        _imageForCreeds.sprite = item.Image;
                        _imageForCreeds.gameObject.SetActive(true);
                        break;
                    case GlossaryItemHeader.Category.Dogma:
                    case GlossaryItemHeader.Category.Skills:
                        _imageForSkillsAndDogmas.sprite = item.Image;
                        _imageForSkillsAndDogmas.transform.parent.gameObject.SetActive(true);
                        break;
                    default:
                        _imageForBuildingsAndUnits.sprite = null;
                        _imageForCreeds.sprite = null;
                        _imageForSkillsAndDogmas.sprite = null;
                        break;
                }
            }
        }

        /// <summary>
        /// On close, every item is marked as notified, whether it is locked or unlocked.
        /// </summary>
        private void OnDisable()
        {
            foreach (GlossaryItem glossaryItem in _existingItems)
            {
                glossaryItem.Notified();
            }
        }

        public void CheckHeadersNotification(GlossaryItemHeader.Category category)
        {
            GlossaryItemHeader glossaryHeaderCategory = CategoryHeader(category);
            glossaryHeaderCategory.ShouldBeNotified();
        }

        /// <summary>
        /// Inspector button that unlocks every item's display only. It writes nothing to user
        /// progress and shows no popups.
        /// </summary>
        [Button(ButtonSizes.Medium)]
        public void UnlockAllEntries()
        {
            foreach (GlossaryItem glossaryItem in _existingItems)
            {
                glossaryItem.Unlock();
            }
        }
    }
}
