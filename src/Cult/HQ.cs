/*
 * The sanctuary (HQ) building of a player. It registers itself with the person manager and players
 * controller on Awake, and it keeps the cult, faction and area-around manager in sync through the
 * Cult setter. Each CustomUpdate it handles right-click waypoints while selected alone, and it
 * spends the queued upgrades on nearby believers when the local cult can afford them. Die plays
 * the destruction across the network and either ends the game or only marks the building
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cult
{
    public class HQ : DestructibleBuilding, IInitializeListForNetwork
    {
        public GameObject[] enableAfterPlaced;
        public OnMapObject prophet;
        public PlayersControler.TeamColor teamColor;
        public Transform HqStand;
        public AreaAroundHQManager areaAroundManager;
        public int playerID;
        public Team team;
        public Transform tokenPlacement;

        [SerializeField] private GameObject _destroyedHQModel;
        internal List<PersonObject> nearestBelievers = new List<PersonObject>();
        private bool _died;
        private bool _destructionStarted;

        private bool readyv;
        private GameObject _token;
        private GameObject _winPanel, _losePanel;
        private Vector3 _wayPoint;
        internal List<QueuedUpgrade> upgradesQueue;
        private float _lastTimeClicked;
        private ActionBase _firstInQueue;
        private RaycastHit _hit;
        private MapSettings _mapSettings;
        public override Cult Cult
        {
            get
            {
                // A null cult or one with an empty name falls back to the neutral cult, and that
                // neutral cult is cached in _cult.
                if (_cult == null || _cult.cultName == string.Empty) _cult = Cult.NeutralCult();
                return _cult;
            }
            set
            {
                _cult = value;
                // Faction is kept equal to the numeric team color of the new cult's player; map
                // pointer and area manager are refreshed on every assignment.
                if (_cult != null && Faction != (int)_cult.player.Team.teamColor)
                    Faction = (int)_cult.player.Team.teamColor;
                SetMapPointer();
                if (areaAroundManager == null)
                    areaAroundManager = GetComponentInChildren<AreaAroundHQManager>();
                if (areaAroundManager != null)
                    areaAroundManager.OnCultChange();
            }
        }

        public override Vector3 CenterOfObject
        {
            get { return transform.position; }
        }

        private MapSettings MapSettings
        {
            get
            {
                if (_mapSettings == null) _mapSettings = CGC.i.mapSettings;
                return _mapSettings;
            }
        }
        protected override void Awake()
        {
            // Bars are created and a PhotonView is added before base.Awake runs.
            isRallyPoint = true;
            CreateAndInitializeBars();
            if (photonView == null) gameObject.AddComponent<PhotonView>();
            base.Awake();

            CGC.i.PersonManager.AddToHqList(this);
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.HQ;
            CGC.i.PlayersControler.RegisterHq(this);
            upgradesQueue = new List<QueuedUpgrade>();
            nearestBelievers = new List<PersonObject>();
            // A waypoint equal to the HQ's own position means "no waypoint"; CustomUpdate only
            // sends upgraded people onward when it differs.
            _wayPoint = transform.position;
            _destroyedHQModel.SetActive(false);
        }

        protected override void CreateAndInitializeBars()
        {
            var prefabToUse = PrefabsManager.UI.bars.hqBars;
            var newBars = Instantiate(prefabToUse);
            AddChildrenImagesToFogOfWar(newBars);
            newBars.Initialize(this);
        }

        private void SetCultToken()
        {
            var hqTokenPrefab = Cult.cultObject.hqToken;
            if (hqTokenPrefab != null) _token = Instantiate(hqTokenPrefab, tokenPlacement);
        }

        private IEnumerator VisualiseHqDestruction(float waitForSec)
        {
            // Swaps to the destroyed model after the delay; Die passes 1.83 seconds.
            yield return new WaitForSeconds(waitForSec);
            _currentModel.gameObject.SetActive(false);
            _destroyedHQModel.SetActive(true);
            AudioController.AudioSfxHQExplosion(transform.position);
        }

        public override void Die()
        {
            // Guards against running the destruction more than once; a later call by RPC only runs
            // what an earlier local call skipped.
            if (_died && (!diedByRpc || _destructionStarted)) return;

            // firstCall is true only on the first Die, so the achievement and base.Die run once
            // even if an RPC later calls Die again.
            var firstCall = !_died;
            _died = true;

            if (_token != null) _token.gameObject.SetActive(false);

            if (firstCall && Cult.IsEnemy)
                Achievements.Unlock(EAchievement.DestroyEnemySanctuary);

            if (firstCall) base.Die();

            // The master client tells the other clients to run Rpcdie. A non-master client
            // continues past this point only when the call came by RPC, so the destruction effects
            // start from the master's decision.
            if (PhotonNetwork.isMasterClient)
                photonView.RPC("Rpcdie", PhotonTargets.Others);
            else if (!diedByRpc)
                return;

            _destructionStarted = true;

            var hqExplosion = GameFlowController.i.PrefabsManager.Other.HQExplosion;
            // The explosion is spawned 11.8 units above the HQ's position.
            var vertisalOffset = new Vector3(0,11.8f,0);
            if (hqExplosion != null)
            {
                Instantiate(hqExplosion, transform.position + vertisalOffset, Quaternion.identity);
                CGC.i.screenshake.TryToPlayShake();
            }

            StartCoroutine(VisualiseHqDestruction(1.83f));

            var anyVictoryQuest =
                CGC.i.StoryControler.activeQuests.Exists(x => x is VictoryQuest);

            // Outside skirmish with no VictoryQuest active, any HQ destruction ends the game.
            // Otherwise only the local player's HQ ends it, and other HQs are just marked
            // destroyed.
            if (!anyVictoryQuest && !MapSettings.isSkirmish)
                EndGame();
            else if (Cult != CGC.i.PlayersControler.localPlayer.Cult)
                destroyed = true;
            else
                EndGame();
        }

        public override void doDamage(IAtackable attacker, bool notFromInteraction = true)
        {
            // The base call always gets true for notFromInteraction, whatever the caller passed;
            // computer players also record the time of the attack.
            base.doDamage(attacker, true);

            if (Cult.player is ComputerPlayer) (Cult.player as ComputerPlayer).lastHqAttack = Time.timeSinceLevelLoad;
        }


        public bool assignHQ()
        {
            // Proceeds only when the team already has an HQ set. It then makes this HQ the team's,
            // clears the cult, converts to the cult of players[playerID] and resets HP from the
            // building descriptor.
            if (team.Hq != null)
            {
                team.Hq = this;
                Cult = null;
                ForceInstantConvert(CGC.i.PlayersControler.players[playerID].Cult, true, false);
                DeactivateOnMouseOverParticle();
                var buildingDescriptor = PrefabsManager.onMapObjectDescriptors.buildingDescriptors.Find(this);
                MaxHp = buildingDescriptor.hp;
                Hp = buildingDescriptor.hp;
                SetCultToken();
                return true;
            }

            return false;
        }

        public void initialize()
        {
            // Runs base.Awake again, activates the object and loads descriptor data; ready()
            // reports true only if assignHQ succeeded here.
            base.Awake();
            gameObject.SetActive(true);

            InitializeFromDescriptor();
            if (assignHQ()) readyv = true;
        }

        public bool ready()
        {
            return readyv;
        }

        public void DisableUI()
        {
            foreach (var uiObject in CGC.i.uiController.disableAfterFinish)
                if (uiObject != null)
                    uiObject.SetActive(false);
        }

        private void EndGame()
        {
            CGC.i.GameEnder.CheckWhoWon(this, LevelSummaryPanelController.EDefeatReason.SanctuaryDestroyed);
            CGC.i.PersonManager.GotoPersonPositionButDontChoose(gameObject);
            CGC.i.PersonManager.FreezePeople();
        }

        public override void CustomUpdate()
        {
            base.CustomUpdate();

            // While this HQ is the only thing selected, holding the right mouse button sets a
            // waypoint at most once every 0.5 seconds.
            if (CGC.i.PlayersControler.localPlayer.SelectedSquad.OnlyContains(this))
                if (CGC.time - _lastTimeClicked >= 0.5f && Input.GetMouseButton(1))
                {
                    _lastTimeClicked = CGC.time;
                    SetWaypoint();
                }

            if (upgradesQueue.Count > 0)
            {
                // The action for the queue's head is created once and kept until used. If faith or
                // money for it is short, or no nearby believer of the needed type exists, the
                // method returns with the queue unchanged and tries again next update.
                if (_firstInQueue == null)
                    _firstInQueue = ActionBase.ActionFactory(upgradesQueue[0].upgrade);
                if (GameFlowController.i.PrefabsManager.actionDescriptors.Find(_firstInQueue).faithCost >
                    CGC.i.PlayersControler.localPlayer.Cult.cultObject.Faith ||
                    GameFlowController.i.PrefabsManager.actionDescriptors.Find(_firstInQueue).moneyCost >
                    CGC.i.PlayersControler.localPlayer.Cult.cultObject.Money) return;

                if (upgradesQueue[0].personTypeNeeded == EPersonType.ModelCitizen)
                {
                    if (!nearestBelievers.Exists(x => x.PersonType == EPersonType.ModelCitizen)) return;
                }
                else if (!nearestBelievers.Exists(x => x.PersonType == upgradesQueue[0].personTypeNeeded))
                {
                    return;
                }

                var person = nearestBelievers.Find(x => x.PersonType == upgradesQueue[0].personTypeNeeded);
                _firstInQueue.ActingOnMapObject = person;
                CGC.i.PlayersControler.localPlayer.UseAction(_firstInQueue, person, false);

                // After the upgrade is used, the person is sent on to the waypoint, and the head
                // of the queue is removed.
                if (_wayPoint != transform.position) StartCoroutine(GoToWayPoint(person));

                upgradesQueue.RemoveAt(0);
                _firstInQueue = null;
            }
        }

        public void AddToQueue(ActionBase.PossibleActions upgrade, EPersonType personType)
        {
            // The queue holds at most five upgrades; further requests are dropped.
            if (upgradesQueue.Count < 5) upgradesQueue.Add(new QueuedUpgrade(upgrade, personType));
        }

        private void SetWaypoint()
        {
            // Clicks over UI layer 5 are ignored, and the ray only hits layer 15 (mask 1 << 15).
            if (EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>().isMouseOverLayer(5))
                return;

            if (Physics.Raycast(CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition), out _hit, float.PositiveInfinity,
                1 << 15))
            {
                // Hits with an infinite coordinate are rejected; valid hits store the waypoint and
                // spawn a click particle half a unit above it.
                if (float.IsInfinity(_hit.point.x) || float.IsInfinity(_hit.point.y) || float.IsInfinity(_hit.point.z))
                    return;
                _wayPoint = _hit.point;
                var prefab = GameFlowController.i.PrefabsManager.Particles.ClickedOnMap;
                var position = _wayPoint + Vector3.up * 0.5f;
                CGC.i.poolManager.SpawnAndDespawnAfter(prefab, position);
            }
        }

        private IEnumerator GoToWayPoint(PersonObject pObj)
        {
            // Checks every half second until the person leaves the being-upgraded state, then
            // orders the move. The waypoint is read at that moment, so a later waypoint change is
            // used.
            while (pObj.StateMachine.CurrentState is StateMachine.BeingUpgradedStateActive)
                yield return new WaitForSeconds(0.5f);
            pObj.person.OrderStrategy = new MoveToPositionStrategy(pObj.person, _wayPoint);
        }
        
        public override bool IsDead()
        {
            return _died;
        }

        internal void InitializationAfterReplace()
        {
            InitializeSpotsManager();
            Sector.ClearBoundPoints();
            // Bound points are cleared each time, but color objects are searched for only when the
            // cult is not neutral.
            if (!Cult.IsNeutral)
                Sector.LookForColorObjects();
            SectorColorChange(Cult);
            if (enableAfterPlaced != null)
                foreach (var objectToEnable in enableAfterPlaced) objectToEnable.SetActive(true);
        }
    }
}
