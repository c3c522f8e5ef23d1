/*
 * Keeps the player's persistent progress (finished-mission records, unlocked glossary entries,
 * intro and tutorial flags, and which tutorial action highlights to suppress) and writes it to or
 * reads it from an ES3File through ISavable. UserProgress.Save and Load walk the mission records
 * and glossary entries in list order, scoping each child's keys by its SavingID, then hand the
 * remaining flags to SaveGameManager's primitive-field routines. A mission record's key prefix
 * comes from its gameID, so the ID must be set before the record is loaded. Mission lookups run
 * through the mission controller's scene order, and glossary lookups compare descriptors by
 * technicalName.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class UserProgress : MonoBehaviour, ISavable
    {
        internal int gamesPlayed;

        /// <summary>
        /// One played mission, with the dogmas unlocked during it so they can be replayed into a
        /// DogmaManager later.
        /// </summary>
        public class MissionProgress : ISavable
        {
            [System.Obsolete] public int killedUnits;
            [System.Obsolete] public int convertedUnits;
            [System.Obsolete] public int faithGathered;
            [System.Obsolete] public int moneyGathered;
            public string missionName;
            internal bool showSummarization;

            public bool missionLeftInProgress = false;
            public string lastPlayedMissionName;
            public int gameID;
            public PlayerStatsHolder.GameStatus gameStatus;
            protected List<Dogma.PossibleDogmas> unlockedDogmas = new List<Dogma.PossibleDogmas>();

            public MissionProgress()
            {
            }

            /// <summary>
            /// Fills the obsolete tally fields from the totals passed in; the unlocked-dogma list
            /// starts empty and grows through AddDogma.
            /// </summary>
            public MissionProgress(
                int gameID,
                string sceneName,
                PlayerStatsHolder.GameStatus gameStatus,
                bool showSummarizationWindow,
                int goldEarnedTotal,
                int faithEarnedTotal,
                int peopleConverted,
                int peopleKilled,
                bool missionLeftInProgress,
                string lastPlayedMissionName)
            {
                this.gameID = gameID;
                killedUnits = peopleKilled;
                convertedUnits = peopleConverted;
                this.gameStatus = gameStatus;
                missionName = sceneName;
                showSummarization = showSummarizationWindow;
                moneyGathered = goldEarnedTotal;
                faithGathered = faithEarnedTotal;
                this.missionLeftInProgress = missionLeftInProgress;
                this.lastPlayedMissionName = lastPlayedMissionName;
            }

            /// <summary>
            /// Every key this record writes is prefixed or suffixed with its gameID, so records
            /// with the same gameID would read and write the same dogma keys.
            /// </summary>
            public string SavingID { get => "" + this.gameID; set { } }

            /// <summary>
            /// Expects gameID to be set already, because SavingID derives from it. For example,
            /// gameID 7 reads "countOfUnlockedDogmas7" and then "7dogma0", "7dogma1" and so on.
            /// </summary>
            public void Load(ES3File reader)
            {
                // Clearing first keeps a repeated Load from appending to dogmas read earlier.
                unlockedDogmas.Clear();

                var childCount = reader.Load<int>($"countOfUnlockedDogmas{SavingID}");
                for (var i = 0; i < childCount; i++)
                {
                    // Dogmas are stored as their integer enum values and cast back here.
                    unlockedDogmas.Add((Dogma.PossibleDogmas)reader.Load<int>($"{SavingID}dogma{i}"));
                }

                SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            }

            public List<string> PrimitiveFields { get; }

            /// <summary>
            /// Writes the same keys Load reads: a count, then one integer per dogma in list order.
            /// </summary>
            public void Save(ES3File writer)
            {
                writer.Save($"countOfUnlockedDogmas{SavingID}", unlockedDogmas.Count);

                for (var i = 0; i < unlockedDogmas.Count; i++)
                {
                    writer.Save($"{SavingID}dogma{i}", (int)unlockedDogmas[i]);
                }

                SaveGameManager.Instance.SavePrimitiveData(writer, this);
            }

            /// <summary>
            /// Passes each stored dogma to the DogmaManager in the order it was added, with the
            /// same flags for each.
            /// </summary>
            internal void UnlockProperDogmas(DogmaManager dogmaManager)
            {
                unlockedDogmas.ForEach(dogmaType => dogmaManager.UnlockDogma(dogmaType, true, false, false));
            }

            internal void AddDogma(Dogma.PossibleDogmas dogmaType)
            {
                unlockedDogmas.Add(dogmaType);
            }
        }

        /// <summary>
        /// One unlocked glossary item, saved by its descriptor's technicalName instead of the
        /// descriptor object.
        /// </summary>
        public class GlossaryEntry : ISavable
        {
            public bool notified;
            public GlossaryEntry() { }

            public GlossaryEntry(BaseDescriptor baseDescriptor)
            {
                this.baseDescriptor = baseDescriptor;
            }

            /// <summary>
            /// Set by the owning UserProgress from the entry's list index just before each Save or
            /// Load.
            /// </summary>
            public string SavingID { get; set; }
            public BaseDescriptor baseDescriptor;

            public List<string> PrimitiveFields { get; }

            public void Save(ES3File writer)
            {
                writer.Save($"{SavingID}technicalName", baseDescriptor.technicalName);
                SaveGameManager.Instance.SavePrimitiveData(writer, this);
            }

            public void Load(ES3File reader)
            {
                var technicalName = reader.Load<string>($"{SavingID}technicalName");
                // Turns the stored technicalName back into a descriptor through the prefabs
                // manager.
                baseDescriptor = GameFlowController.i.PrefabsManager.FindDescriptorByTechnicalName(technicalName);
                SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            }

            public void Notified()
            {
                this.notified = true;
            }
        }

        internal bool wasIntroShown;

        public int boughtDogmasCount;

        public bool aggressiveCivilianTutorialWasShown;
        public bool destructibleTutorialWasShown;
        /// <summary>
        /// Returns the record added most recently, which is not always the one with the highest
        /// gameID, or null when no mission has been recorded.
        /// </summary>
        internal MissionProgress lastMissionProgress
        {
            get
            {
                if (_missionProgresses.Count > 0)
                {
                    return _missionProgresses.Last();
                }
                else
                {
                    return null;
                }
            }
        }

        private readonly List<MissionProgress> _missionProgresses = new List<MissionProgress>();

        private readonly List<GlossaryEntry> _glosaryEntries = new List<GlossaryEntry>();

        /// <summary>
        /// Holds the actions whose highlight should not be shown. The two listed here are
        /// suppressed from the start, and Load replaces the whole set with the saved list.
        /// </summary>
        private HashSet<ActionBase.PossibleActions> _tutorialHighlights = new HashSet<ActionBase.PossibleActions>()
        {
             ActionBase.PossibleActions.AreaConvertAction,
             ActionBase.PossibleActions.PromoteToFighterAction,
        };

        /// <summary>
        /// A fixed key that scopes the top-level counts and the tutorial highlight list.
        /// </summary>
        public string SavingID
        {
            get { return nameof(UserProgress); }
            set { }
        }

        /// <summary>
        /// Asks the mission controller for the mission before sceneName, then scans the records
        /// from newest to oldest so the latest attempt at that scene wins. Returns null when there
        /// is no earlier mission or it was never recorded.
        /// </summary>
        internal MissionProgress MissionProgressBeforeMission(string sceneName)
        {
            var missionBefore = CGC.i.missionsControler.MissionBefore(sceneName);
            if (missionBefore != null)
            {
                for (int i = _missionProgresses.Count - 1; i >= 0; i--)
                {
                    if (_missionProgresses[i].missionName == missionBefore.sceneName)
                    {
                        return _missionProgresses[i];
                    }
                }
            }

            return null;
        }

        internal void addMissionProgress(MissionProgress missionProgress)
        {
            _missionProgresses.Add(missionProgress);
        }
        public List<string> PrimitiveFields { get; }

        public List<BaseDescriptor> UnlockedGlosaryDescriptors => _glosaryEntries.Select(x => x.baseDescriptor).ToList();

        /// <summary>
        /// For each mission record, the gameID is written under an index key
        /// ("mission0IDUserProgress") before the record's own data, so Load can rebuild the
        /// record's key prefix first.
        /// </summary>
        public void Save(ES3File writer)
        {
            writer.Save(string.Format("countOfMissionProgresses{0}", SavingID), _missionProgresses.Count);
            for (int i = 0; i < _missionProgresses.Count; i++)
            {
                writer.Save(string.Format("mission{0}ID{1}", i, SavingID), _missionProgresses[i].gameID);
                _missionProgresses[i].Save(writer);
            }

            writer.Save(string.Format("countOfGlosaryEntries{0}", SavingID), _glosaryEntries.Count);
            for (int i = 0; i < _glosaryEntries.Count; i++)
            {
                // Glossary keys are renumbered by position on every save, so the entry at index 2
                // writes "glossarynr2technicalName".
                _glosaryEntries[i].SavingID = string.Format("glossarynr{0}", i);
                _glosaryEntries[i].Save(writer);
            }

            SaveGameManager.Instance.SavePrimitiveData(writer, this);
            SaveTutorialHighlights(writer);
        }

        private void SaveTutorialHighlights(ES3File writer)
        {
            var highlightsList = _tutorialHighlights.Select(actionType => (int)actionType).ToList();
            SaveGameManager.SaveIntList(writer, highlightsList, SavingID, "tutorialHighLights");
        }

        /// <summary>
        /// Both lists are cleared and rebuilt from the counts that Save wrote.
        /// </summary>
        public void Load(ES3File reader)
        {
            _missionProgresses.Clear();
            var count1 = reader.Load<int>(string.Format("countOfMissionProgresses{0}", SavingID));
            for (int i = 0; i < count1; i++)
            {
                var missionProgress = new MissionProgress();
                // The gameID must be set before missionProgress.Load, because the record's
                // SavingID and dogma keys depend on it.
                missionProgress.gameID = reader.Load<int>(string.Format("mission{0}ID{1}", i, SavingID));
                missionProgress.Load(reader);
                _missionProgresses.Add(missionProgress);
            }

            var count = reader.Load<int>(string.Format("countOfGlosaryEntries{0}", SavingID));
            _glosaryEntries.Clear();
            for (int i = 0; i < count; i++)
            {
                var glossaryEntry = new GlossaryEntry();
                glossaryEntry.SavingID = string.Format("glossarynr{0}", i);
                glossaryEntry.Load(reader);
                // Only the first entry with a given technicalName is kept, so duplicates in the
                // save are dropped.
                if (!GlosaryEntrieIsUnlocked(glossaryEntry.baseDescriptor))
                {
                    _glosaryEntries.Add(glossaryEntry);
                }
            }

            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            LoadTutorialHighlights(reader);
        }

        private void LoadTutorialHighlights(ES3File reader)
        {
            var highlightsInts = SaveGameManager.LoadIntList(reader, SavingID, "tutorialHighLights");
            var highlightsActionTypes = highlightsInts.Select(actionInt => (ActionBase.PossibleActions)actionInt).ToList();
            _tutorialHighlights = new HashSet<ActionBase.PossibleActions>(highlightsActionTypes);
        }

        /// <summary>
        /// Adds an entry without checking for an existing one. Callers can use
        /// GlosaryEntrieIsUnlocked first, and Load drops any duplicates later.
        /// </summary>
        public GlossaryEntry UnlockGlossaryEntry(BaseDescriptor glossaryDescriptor)
        {
            var newGlossaryEntry = new GlossaryEntry(glossaryDescriptor);
            _glosaryEntries.Add(newGlossaryEntry);
            return newGlossaryEntry;
        }

        /// <summary>
        /// Matches by technicalName, not by reference, so a descriptor found again after loading
        /// still counts as unlocked.
        /// </summary>
        public bool GlosaryEntrieIsUnlocked(BaseDescriptor glossaryDescriptor)
        {
            return _glosaryEntries.Any(x => x.baseDescriptor.technicalName == glossaryDescriptor.technicalName);
        }

        public GlossaryEntry GlossaryEntrie(BaseDescriptor descriptor)
        {
            return _glosaryEntries.FirstOrDefault(x => x.baseDescriptor.technicalName == descriptor.technicalName);
        }

        /// <summary>
        /// True only while the action is absent from the suppression set.
        /// </summary>
        public bool ShouldShowTutorialHighlight(ActionBase.PossibleActions actionType) => !_tutorialHighlights.Contains(actionType);

        public void TutorialHighlightShown(ActionBase.PossibleActions actionType) => _tutorialHighlights.Add(actionType);

        /// <summary>
        /// Lets the highlight show again, then refreshes the person panel button for that action so
        /// the change appears at once.
        /// </summary>
        public void RemoveFromTutorialHighlights(ActionBase.PossibleActions actionType)
        {
            _tutorialHighlights.Remove(actionType);

            var highlightButton = CGC.i.PersonPanelControl.buttons.Find(button => button.actionType == actionType);
            highlightButton.UpdateTutorialHighlight();
        }
    }
}
