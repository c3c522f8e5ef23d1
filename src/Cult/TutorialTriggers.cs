/*
 * Concrete Trigger subclasses for scripted story sequences. Each overrides activationCheck, which
 * the base Trigger polls on its interval until activation. The checks test game state such as the
 * local cult's ownership of buildings, job completion flags, on-screen visibility or distance to a
 * point, and call activate when satisfied. Several bind to BuildingPlacement objects in Start and
 * receive the spawned building through a callback, so their target can be filled after the scene
 * loads. Some defer to a RangeTrigger or TriggersActivatedTrigger base check only once their own
 * condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cult;
using Cinemachine;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace Cult
{
    public class AscendentOneOnScreenTrigger : Trigger
    {
        public AlignDroneCameraToObjectJob jobAfter;
        Camera _mainCam;
        /// <summary>
        /// Lazily caches the Camera found on the mouse camera object; it is looked up again
        /// whenever the cached reference is null.
        /// </summary>
        Camera mainCam { 
            get
            {
                if(_mainCam==null)
                {
                    _mainCam = (CGC.i.mouseCamera as Component).GetComponent<Camera>();
                }
                return _mainCam;
            } 
        }
        List<PersonObject> ascendentOnes=new List<PersonObject>();
        public override void activationCheck()
        {
            // The list is fetched only while it is empty, so if no AscendedOne persons exist, the
            // query repeats on each check.
            if(ascendentOnes.Count==0)
            {
                ascendentOnes = CGC.i.PersonManager.Persons.FindAll(x=>x.PersonType==EPersonType.AscendedOne);
            }
            foreach (PersonObject p in ascendentOnes)
            {
                Vector3 pos = mainCam.WorldToViewportPoint(p.transform.position);
                // Viewport coordinates fall between 0 and 1 for a point in view; for example,
                // (0.5, 0.5) is the screen centre and passes, while x = 1.2 fails.
                if (p.IsShownForLocalPlayer && pos.x > 0 && pos.x < 1 && pos.y >0 && pos.y < 1)
                {
                    // alignTo is overwritten for each visible person, while only the first
                    // activate call has any effect because of the activated flag.
                    jobAfter.alignTo = p.gameObject;
                    activate();
                }
            }
        }
    }

    public class ConvertTutorialSuccededTrigger : Trigger
    {
        bool canBeActivated;
        [Required]
        public GameObject convertTutorial;
        public override void activationCheck()
        {
            // Two phases: checks wait until the tutorial job is activated and return, and only
            // later checks look for completion, so completion is seen at least one interval after
            // activation. convertTutorial must carry a TutorialJob.
            if(!canBeActivated)
            {
                if (convertTutorial != null && convertTutorial.GetComponent<TutorialJob>().activated)
                {
                    canBeActivated = true;
                }
                return;
            }
            if (convertTutorial!=null && convertTutorial.GetComponent<TutorialJob>().tutorialCompleted)
            {
                activate();
            }
        }
    }

    public class BuildingConqueredTriggerNotActivatedTrigger : Trigger
    {
        public Building haveToBeConquered;
        public Trigger triggerNotActivated;
        public BuildingPlacement haveToBeConqueredPlacement;
        private void Start()
        {
            // The callback stores the spawned building and unsubscribes itself, so only the first
            // spawn is taken.
            if (haveToBeConqueredPlacement != null)
            {
                haveToBeConqueredPlacement.Register(OnBuildingSpawned);
            }
        }
        void OnBuildingSpawned(OnMapObject spawnedBuilding)
        {
            haveToBeConquered = (Building)spawnedBuilding;
            haveToBeConqueredPlacement.Unregister(OnBuildingSpawned);
        }
        public override void UpdatePlacement()
        {
            // Derives the placement from the building's parent hierarchy; haveToBeConquered must
            // be set.
            haveToBeConqueredPlacement = haveToBeConquered.GetComponentInParent<BuildingPlacement>();
        }
        public override void activationCheck()
        {
            // Fires only while the other trigger exists and has not yet activated, so activation
            // of the other trigger blocks this one.
            if (haveToBeConquered!= null && haveToBeConquered.Cult == CGC.i.PlayersControler.localPlayer.Cult && triggerNotActivated && !triggerNotActivated.activated)
            {
                activate();
            }
        }
    }

    public class BuildingsConqueredTrigger : Trigger
    {
        public List<OnMapObject> haveToBeConquered;

        [Required, ValidateInput(nameof(ListValidationConditional), "Required field!!!", InfoMessageType.Error)]
        public List<BuildingPlacement> _haveToBeConqueredPlacements=new List<BuildingPlacement>();
        UnityEngine.Events.UnityAction _onDeinitialize;
        /// <summary>
        /// Inspector validation passes when either the placement list or the direct object list is
        /// non-empty with no null entries.
        /// </summary>
        bool ListValidationConditional(List<BuildingPlacement> list) => (!list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList())) || (!haveToBeConquered.Any(member => member == null) && ListValidation(haveToBeConquered.Select(member => member.gameObject).ToList()));
        private void Start()
        {
            foreach (var p in _haveToBeConqueredPlacements)
            {
                if (p != null)
                {
                    // Each Register call returns an action; these actions are combined into one
                    // delegate that OnDestroy invokes.
                    _onDeinitialize += p.Register(OnForWhoBuildingSpawned);
                }
            }
        }
        void OnForWhoBuildingSpawned(OnMapObject spawnedBuilding)
        {

            // Spawned buildings fill null slots first, in order; for example, [A, null, null]
            // becomes [A, B, null] after one spawn. With no null slot, the list grows.
            if(haveToBeConquered.Any(x=>x==null))
            {
                for(int i=0; i<haveToBeConquered.Count; i++)
                {
                    if(haveToBeConquered[i]==null)
                    {
                        haveToBeConquered[i] = spawnedBuilding;
                        break;
                    }
                }
            }
            else
            {
                haveToBeConquered.Add(spawnedBuilding);
            }    
        }
        public override void activationCheck()
        {
            // Null entries are skipped, so an empty or all-null list counts as conquered and fires
            // on the first check.
            bool conquered = true;
            foreach (var mapObject in haveToBeConquered)
            {
                if(mapObject != null && mapObject.Cult != CGC.i.PlayersControler.localPlayer.Cult)
                {
                    conquered = false;
                }
            }
            if(conquered)
            {
                activate();
            }
        }

        private void OnDestroy()
        {
            if (_onDeinitialize != null)
            {
                _onDeinitialize.Invoke();
            }
        }
    }

    public class BuildingConqueredTalkFinishedTrigger : Trigger
    {
        [Required]
        public TalkingHeadDescriptor dialog;
        [Required]
        public Building haveToBeConquered;
        /// <summary>
        /// Inverts the condition so that the trigger fires while the building is not owned by the
        /// local cult.
        /// </summary>
        public bool notConquered;
        internal bool forceStop;
        [Required]
        public BuildingPlacement haveToBeConqueredPlacement;
        private void Start()
        {
            if (haveToBeConqueredPlacement != null)
            {
                haveToBeConqueredPlacement.Register(OnBuildingSpawned);
            }
        }
        void OnBuildingSpawned(OnMapObject spawnedBuilding)
        {
            haveToBeConquered = (Building)spawnedBuilding;
            haveToBeConqueredPlacement.Unregister(OnBuildingSpawned);
        }
        public override void UpdatePlacement()
        {
            haveToBeConqueredPlacement = haveToBeConquered.GetComponentInParent<BuildingPlacement>();
        }
        public override void activationCheck()
        {
            // Evaluated only after the dialog has been activated and the building is known.
            if(!forceStop && dialog!=null && dialog.activated && haveToBeConquered!= null)
            {
                bool conquered = haveToBeConquered.Cult == CGC.i.PlayersControler.localPlayer.Cult;
                if (!notConquered && conquered)
                {
                    activate();
                }
                else if(notConquered && !conquered)
                {
                    activate();
                }
                // Once any instance reaches this point, every instance in the scene gets forceStop
                // and none passes the gate again. Setting activated directly also stops this one
                // from polling even when neither branch fired, so the outcome is decided in a
                // single check.
                List<BuildingConqueredTalkFinishedTrigger> triggersToStop = FindObjectsOfType<BuildingConqueredTalkFinishedTrigger>().ToList();
                foreach (var t in triggersToStop)
                {
                    t.forceStop = true;
                }
                activated = true;
            }
        }
    }

    public class BuildingsAmountConqueredTrigger : Trigger
    {
        [Required]
        public ConvertOrConquereQuest quest;
        public int neededAmount=1;
        public override void activationCheck()
        {
            // With the default neededAmount of 1, the first conversion counted by the quest fires
            // it.
            if (quest != null && quest.convertedCounter>=neededAmount)
            {
                activate();
            }
        }
    }

    public class AssasinationEndTrigger : Trigger
    {
        [Required]
        public FallinAssassinationJob assasinationJob;
        public override void activationCheck()
        {
            if(assasinationJob!=null && assasinationJob.finished )
            {
                activate();
            }
        }
    }

    public class CheckIfAndrewsGirlConvertedTrigger : RangeTrigger
    {
        public OnMapObject andrewsGirl;
        public override void activationCheck()
        {
            // The range check runs only while the object belongs to the local player's cult.
            if (andrewsGirl != null && andrewsGirl.Cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                base.activationCheck();
            }
        }
    }

    public class CheckIfAndrewsGirlIsKilledTrigger : RangeTrigger
    {
        public OnMapObject andrewsGirl;
        public override void activationCheck()
        {
            // A null reference counts as killed, as does a dead object.
            if (andrewsGirl == null || andrewsGirl.IsDead())
            {
                base.activationCheck();
            }
        }
    }

    public class ChosenMainDogmaTrigger : Trigger
    {
        [Required]
        public ChooseMainDogmaJob chooseMainDogmaJob;
        public override void activationCheck()
        {
            if (chooseMainDogmaJob != null && chooseMainDogmaJob.activated && chooseMainDogmaJob.dogmaChosen)
            {
                activate();
            }
        }
    }

    public class CeremonyEndTrigger : Trigger
    {
        [Required]
        public CeremonyJob ceremonyJob;
        public override void activationCheck()
        {
            if (ceremonyJob != null && ceremonyJob.finished)
            {
                activate();
            }
        }
    }

    public class DefendingBuildingsFinishedTrigger : Trigger
    {
        internal bool canBeChecked;
        public override void activationCheck()
        {
            // canBeChecked is set from outside this class; activation follows on the next poll.
            if(canBeChecked)
            {
                activate();
            }
        }
    }

    public class CPUGainedTrigger : Trigger
    {
        internal bool cpuGained;
        [Required]
        public GameObject cutsceneCamera;
        [Required]
        public GameObject fallinObject;
        public override void activationCheck()
        {
            if (cpuGained && cutsceneCamera != null && fallinObject != null)
            {
                // Places the cutscene camera 40 units along x from the target at the target's z,
                // keeping the camera's own height, then aims its child CinemachineVirtualCamera at
                // the target.
                cutsceneCamera.gameObject.transform.position=new Vector3(fallinObject.transform.position.x+40,cutsceneCamera.gameObject.transform.position.y,fallinObject.transform.position.z);
                cutsceneCamera.GetComponentInChildren<CinemachineVirtualCamera>().LookAt = fallinObject.transform;
                activate();
            }
        }
    }

    public class FallinKilledTrigger : TriggersActivatedTrigger
    {
        [Required]
        public OnMapObject target;
        public override void activationCheck()
        {
            // Gates the TriggersActivatedTrigger check until the target is null or dead.
            if (target == null || target.IsDead())
            {
                base.activationCheck();
            }
        }
    }

    public class FallinKilledSanctuaryStateTrigger : FallinKilledTrigger
    {
        [Required]
        public HQ sanctuary;
        public bool sanctuaryHaveToBeDestroyed=true;
        public override void activationCheck()
        {
            if (sanctuary!=null)
            {
                // sanctuaryHaveToBeDestroyed selects the required sanctuary state; the base check
                // still requires the target to be dead. With sanctuary null, nothing passes.
                bool sanctuaryDestroyed = sanctuary.destroyed;
                if (sanctuaryHaveToBeDestroyed && sanctuaryDestroyed)
                {
                    base.activationCheck();
                }
                else if(!sanctuaryHaveToBeDestroyed && !sanctuaryDestroyed)
                {
                    base.activationCheck();
                }
            }
        }
    }

    public class FatherArrivedTrigger : Trigger
    {
        internal bool canBeActivated;
        public override void activationCheck()
        {
            // canBeActivated is set from outside this class; activation follows on the next poll.
            if (canBeActivated)
            {
                activate();
            }
        }
    }

    public class ConversationEndedAndGotToGateTrigger:Trigger
    {
        [Required]
        public TalkingHeadDescriptor lastDialogObject;
        [Required, ValidateInput(nameof(ArrayOMOValidation), "Required field!!!", InfoMessageType.Error)]
        public OnMapObject[] forWho;
        [Required]
        public GameObject targetPoint;
        public float radius=10;
        public override void activationCheck()
        {
            if(lastDialogObject != null && lastDialogObject.activated)
            {
                // Compares squared distances to skip the square root; with radius 10, an offset of
                // (6, 0, 8) has sqrMagnitude 100, which is not greater than 100, so it counts as
                // inside. Null entries, a null targetPoint or an empty array leave isOk true.
                bool isOk = true;
                foreach(OnMapObject omo in forWho)
                {
                    if (omo!= null && targetPoint!=null)
                    {
                        Vector3 distace = omo.transform.position - targetPoint.transform.position;
                        if((distace).sqrMagnitude>radius*radius)
                        {
                            isOk = false;
                        }
                    }
                }
                if(isOk)
                {
                    activate();
                }
                
            }
        }

        /// <summary>
        /// Shows the radius around the target point in the editor while the object is selected.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            if (targetPoint != null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(targetPoint.transform.position, radius);
            }
        }
    }

    public class ConquerTutorialSucceededTrigger : Trigger
    {
        [Required]
        public OnMapObject buildingThtHasToBeConquered;
        int _faithAtStart;
        bool _firstCheck=true;
        public override void activationCheck()
        {
            // The target must be a BuildingStoryPlacement with a spawned object; otherwise the
            // check does nothing.
            BuildingStoryPlacement p = buildingThtHasToBeConquered as BuildingStoryPlacement;
            if (p != null)
            {
                OnMapObject omo = p.onMapObject;
                if (omo != null)
                {
                    // The first check with an object present records a baseline faith value; any
                    // later change fires, whether up or down. For example, a baseline of 50
                    // followed by 45 fires.
                    if (_firstCheck)
                    {
                        _faithAtStart = omo.ContainingFaith;
                        _firstCheck = false;
                    }
                    else if (omo.ContainingFaith != _faithAtStart)
                    {
                        activate();
                    }
                }
            }
        }
    }
}
