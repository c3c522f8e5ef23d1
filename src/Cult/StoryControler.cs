/*
 * The central story hub, which the rest of the game reaches through CGC.i.StoryControler as set in
 * Awake. It keeps registries of story objects, jobs spawned from prototypes, flow descriptors by
 * ID, fog-of-war revealers, group go-to-point jobs and survive quests. It freezes persons and
 * players for cutscenes and restores them afterwards. Saving writes story objects, then
 * instantiated jobs with their prototype's ID, then attack-wave spawners. Loading destroys the
 * current instantiated jobs and respawns them from those prototype IDs, so each copy reads back
 * its own saved state.
 */
using System.Collections.Generic;
using System.Linq;
using Photon;
using UnityEngine;

namespace Cult
{
    public class StoryControler : PunBehaviour, ISavable
    {
        public List<Quest> activeQuests = new List<Quest>();
        
        /// <summary>
        /// Jobs copied from prototypes at runtime. Save writes them separately from _storyObjects,
        /// and Load recreates them.
        /// </summary>
        private List<JobWithEnd> instantiatedJobs = new List<JobWithEnd>();
        private List<StoryObject> _storyObjects = new List<StoryObject>();

        /// <summary>
        /// Keyed by descriptor ID; AddFlowDescriptor rejects duplicate IDs.
        /// </summary>
        private Dictionary<string, FlowDescriptor> _flowDescirptors = new Dictionary<string, FlowDescriptor>();
        
        private bool _afterEarlyGame;
        
        public int countdownTime;

        private int gameTime = 0;
        
        public JobWithEnd activateAfterTimer;
        
        /// <summary>
        /// SkirmishDestroyHqQuest.activate turns this on.
        /// </summary>
        internal bool haveToFinishCrutialQuestsToWin;
        
        public bool timePaused = false;

        internal bool disableOrders;
        
        /// <summary>
        /// Each revealer is paired with the object it was attached to, because FogOfWar needs that
        /// object to unregister it.
        /// </summary>
        private List<Tuple<Revealer, GameObject>> _customRevealers = new List<Tuple<Revealer, GameObject>>();

        private List<UndergroundEntranceSpawner> _undergroundEntranceSpawners = new List<UndergroundEntranceSpawner>();

        private List<GroupGoToPointJob> _goToPointJobs = new List<GroupGoToPointJob>();
        internal List<SomebodyHaveToSurviveQuest> haveToSurviveQuests = new List<SomebodyHaveToSurviveQuest>();
        
        private MapSettings _mapSettings;
        private MapSettings MapSettings {
            get {
                // Cached on first access, once CGC.i.mapSettings is non-null.
                if (_mapSettings == null) {
                    _mapSettings = CGC.i.mapSettings;
                }

                return _mapSettings;
            }
        }

        private void Awake()
        {
            CGC.i.StoryControler = this;
        }

        public void AddIntantiatedJob(JobWithEnd job)
        {
            instantiatedJobs.Add(job);
        }

        public void RemoveIntantiatedJob(JobWithEnd job)
        {
            instantiatedJobs.Remove(job);
        }

        /// <summary>
        /// Freezes the game for a cutscene. Players go into god mode and persons stop choosing
        /// targets. Animated persons are forced to idle and their state machines are deactivated.
        /// Movement is disabled for every person not flagged cannotBePaused. The
        /// onlyMovementDisabled parameter is not read here.
        /// </summary>
        public void PauseGameForCutscene(bool onlyMovementDisabled = false)
        {
            timePaused = true;
            foreach(Player p in CGC.i.PlayersControler.players)
            {
                p.EnableGodMode();
            }           
            foreach (PersonObject p in CGC.i.PersonManager.Persons)
            {
                p.TargetChooser.enabled = false;
                if (p.MainAnimator != null)
                {
                    p.ForceImmediateAnimation(EAnimationParameter.Idle);
                    p.StateMachine.Deactivate();
                }
                // Persons flagged cannotBePaused keep moving during the cutscene.
                if (!p.cannotBePaused)
                {
                    p.MovementCommander.DisableMovement();
                }
            }
            CGC.i.PersonManager.SetInitializersActive(false);
        }
        
        public void UnPauseGameForCutscene()
        {
            foreach(Player p in CGC.i.PlayersControler.players)
            {
                p.DisableGodMode();
            }          
            foreach (PersonObject p in CGC.i.PersonManager.Persons)
            {
                p.TargetChooser.enabled = true;
                // Persons in siege mode stay immobile after the cutscene ends.
                if (!p.actionSettings.IsInSiegeMode)
                {
                    p.MovementCommander.EnableMovement();   
                }
            }
            CGC.i.PersonManager.SetInitializersActive(true);
            // Cleared last, after everything else has been restored.
            timePaused = false;
        }

        public string SavingID { get; set; }

        public List<string> PrimitiveFields { get; }

        public void Save(ES3File writer)
        {
            for (int i = 0; i < _storyObjects.Count; ++i)
            {
                if (_storyObjects[i] != null)
                {
                    // Instantiated jobs are skipped here because the loop below saves them under
                    // indexed IDs.
                    if (!(_storyObjects[i] is JobWithEnd) || !instantiatedJobs.Contains(_storyObjects[i] as JobWithEnd))
                    {
                        _storyObjects[i].Save(writer);
                    }
                }
            }
            
            // Destroyed jobs are dropped first so the saved count matches the entries written.
            instantiatedJobs.RemoveAll(x => x == null);
            writer.Save("countOfInstantiatedJobs", instantiatedJobs.Count);

            for (int i = 0; i < instantiatedJobs.Count; ++i) {
                // Example: with two live jobs, the keys InstantiatedJob0PrototypeObjectID and
                // InstantiatedJob1PrototypeObjectID are written. Load assigns the same SavingIDs,
                // so each respawned copy reads its own data.
                instantiatedJobs[i].SavingID = string.Format("InstantiatedJob{0}", i);
                writer.Save($"InstantiatedJob{i}PrototypeObjectID", instantiatedJobs[i].myPrototype.IDOfDescriptor);
                instantiatedJobs[i].Save(writer);
            }

            var randomAttackingWavesSpawners = FindObjectsOfType<RandomAttackingWavesSpawner>();
            
            for (int i = 0; i < randomAttackingWavesSpawners.Length; ++i)
            {
                randomAttackingWavesSpawners[i].Save(writer);
            }
        }

        public void Load(ES3File reader)
        {
            // The current copies are destroyed and forgotten first, so loaded copies do not stack
            // on top of them.
            for (int i = 0; i < instantiatedJobs.Count; ++i) {
                Destroy(instantiatedJobs[i].gameObject);
            }
            
            instantiatedJobs.Clear();
            
            for (int i = 0; i < _storyObjects.Count; ++i)
            {
                // Only story objects that are not jobs load here; instantiated jobs are rebuilt
                // from the saved count below.
                if (!(_storyObjects[i] is JobWithEnd))
                {
                    _storyObjects[i].Load(reader);
                }
            }

            var countOfInstatiatedJobs = reader.Load<int>("countOfInstantiatedJobs");

            for (int i = 0; i < countOfInstatiatedJobs; ++i) {
                var prevObjId = reader.Load<string>(string.Format("InstantiatedJob{0}PrototypeObjectID", i));
                var job = SpawnInstantiatedStory(prevObjId);

                // A prototype ID with no matching prototype yields null, and that entry is
                // skipped.
                if (job != null) {
                    job.SavingID = string.Format("InstantiatedJob{0}", i);
                    job.Load(reader);
                }
            }
            
            var randomAttackingWavesSpawners = FindObjectsOfType<RandomAttackingWavesSpawner>();
            
            for (int i = 0; i < randomAttackingWavesSpawners.Length; ++i)
            {
                randomAttackingWavesSpawners[i].Load(reader);
            }
        }

        public void AddStoryObject(StoryObject storyObject)
        {
            _storyObjects.Add(storyObject);
        }

        private JobWithEnd SpawnInstantiatedStory(string prototypeObjectID)
        {
            for (int i = 0; i < _storyObjects.Count; ++i) {
                var objectAsJob = _storyObjects[i] as JobWithEnd;
                // Only prototypes match. Copies share the descriptor ID but have thisIsPrototype
                // set to false.
                if (objectAsJob != null && objectAsJob.IDOfDescriptor == prototypeObjectID && objectAsJob.thisIsPrototype) {
                    // Passing fromLoading as true bypasses the loaded-save guard in the overload.
                    return SpawnInstantiatedStory(_storyObjects[i] as JobWithEnd, true);
                }
            }
            
            return null;
        }

        public JobWithEnd SpawnInstantiatedStory(JobWithEnd prototypeObject, bool fromLoading = false)
        {
            // After a non-skirmish save has been loaded, story-driven spawns are refused, so
            // instantiated jobs come only from the saved data.
            if (GameFlowController.i.LoadedFromSaveFile && fromLoading == false && !MapSettings.isSkirmish)
            {
                return null;
            }
            
            // The copy is spawned at the controller's pose and then moved to the prototype's
            // position.
            var newGameObject = Instantiate(prototypeObject.gameObject, transform.position, transform.rotation);
            var newJobWithEnd = newGameObject.GetComponent<JobWithEnd>();
            newJobWithEnd.transform.position = prototypeObject.transform.position;
            newJobWithEnd.thisIsPrototype = false;

            if (prototypeObject.descriptorOfThisObject != null)
            {
                newJobWithEnd.flowOfThisJob = prototypeObject.descriptorOfThisObject.fromFlowDescription;
            }
            
            // The copy is listed on its prototype before activate runs, but myPrototype is only
            // set after activate.
            prototypeObject.activeInstances.Add(newJobWithEnd);
            
            newJobWithEnd.activate();
            newJobWithEnd.myPrototype = prototypeObject;  
            
            AddIntantiatedJob(newJobWithEnd);
            return newJobWithEnd;
        }

        public FlowDescriptor FindFlowById(string flowOfThisJobId)
        {
            FlowDescriptor flowDescriptor;

            // Returns null for an unknown ID.
            if (_flowDescirptors.TryGetValue(flowOfThisJobId, out flowDescriptor))
            {
                return flowDescriptor;
            }

            return null;
        }

        public void AddFlowDescriptor(FlowDescriptor flowDescriptor)
        {
            // Dictionary.Add throws an ArgumentException if a descriptor with the same ID is
            // already registered.
            _flowDescirptors.Add(flowDescriptor.ID, flowDescriptor);
        }

        internal void AddCustomRevealer(Revealer createdRevealer, GameObject attachedToObject)
        {
            _customRevealers.Add(new Tuple<Revealer, GameObject>(createdRevealer, attachedToObject));
        }

        internal void RemoveCustomRevealer(Revealer createdRevealer)
        {
            if (_customRevealers.Any(item => item.Item1 == createdRevealer))
            {
                // Removes every pairing with this revealer, not just the first.
                _customRevealers.RemoveAll(item => item.Item1 == createdRevealer);
            }
        }

        internal void RemoveRevealers()
        {
            var countRevealers = _customRevealers.Count;

            if (countRevealers > 0)
            {
                // Walks from the end because each step removes the current entry from the list.
                for (int i = countRevealers - 1; i >= 0; --i)
                {
                    var revealerAndObject = _customRevealers[i];
                    var revealer = revealerAndObject.Item1;
                    var attachedToGameObject = revealerAndObject.Item2;
                    RemoveCustomRevealer(revealer);
                    // The vision range is zeroed before the revealer is unregistered from the fog
                    // of war.
                    revealer.VisionRange = 0;
   
                    FogOfWar.UnRegisterRevealer(revealer, attachedToGameObject);
                }
            }
        }

        public void DestroyActiveQuests()
        {
            foreach (var quest in activeQuests)
            {
                if (quest != null)
                {
                    // Unity destroys these objects at the end of the frame. The entries stay in
                    // activeQuests and then compare equal to null.
                    Destroy(quest.gameObject);
                }
            }
        }

        internal void RegisterGroupGoToPointJob(GroupGoToPointJob groupGoToPointJob, List<PersonObject> personsGroup)
        {
            // Removes this group's persons from the safety teleport of every earlier job, so each
            // person is covered only by the newest job.
            for (int i = _goToPointJobs.Count - 1; i >= 0; --i) {
                if (_goToPointJobs[i] != null) {
                    _goToPointJobs[i].RemovePersonsFromSafetyTeleport(personsGroup);
                }
            }
            
            _goToPointJobs.Add(groupGoToPointJob);
        }

        internal void UnregisterAllGoToPointJobs()
        {
            // Deactivates the safety teleports but leaves the jobs registered;
            // UnregisterGoToPointJob removes them one at a time.
            for (int i = _goToPointJobs.Count - 1; i >= 0; --i) {
                if (_goToPointJobs[i] != null) {
                    _goToPointJobs[i].DeactivateSafetyTeleport();
                }
            }
        }

        internal void UnregisterGoToPointJob(GroupGoToPointJob groupGoToPointJob)
        {
            if (_goToPointJobs.Contains(groupGoToPointJob))
            {
                _goToPointJobs.Remove(groupGoToPointJob);
            }
        }

        public void RegisterHasToSurviveQuest(SomebodyHaveToSurviveQuest somebodyHaveToSurviveQuest)
        {
            haveToSurviveQuests.Add(somebodyHaveToSurviveQuest);
        }
    }
}
