/*
 * Defines the abstract base for every map building that a cult can conquer ("hack"). It tracks the
 * owning cult, the previous owner, the team color and the sector, and it drives conversion
 * visuals, sounds and minimap coloring. Awake starts the building as neutral and registers it with
 * the person manager. Start applies any preset cult color and then finds the bound point once
 * sector initialization is ready. While conversion runs, TryConquer feeds TryConvert and
 * ContinuesConvert keeps restarting a coroutine that later drifts faith back toward the current
 * owner. FinishConverting moves the building between cults, recolors the sector, records LastOwner
 * and refills ContainingFaith.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Kino;
using Telegram;

namespace Cult {
    /// <summary>
    /// Unity's SelectionBase makes a click on any child mesh in the scene view select this object.
    /// </summary>
    [SelectionBase]
    public abstract class Building : OnMapObject {

        [HeaderAttribute("Building Variables")]
        public Vfxs vfxs; 
        public float myCPUGain;

        /// <summary>
        /// Stays null until the first assignment; LastOwner reads the neutral cult in its place.
        /// </summary>
        private Cult _lastOwner;

        public GameObject buildingDescription;
        public GameObject ownershipParticle;
        public GameObject buildingRange;
        public bool conquerable;
        public bool conquered;
        public bool wasInvoked;
        public bool isRallyPoint;
        public BuildingPeopleCounter peopleCounter;
        public GameObject hologramObject;
        public ProjectorFields projectorObject;
        public GameObject circuitBoard;

        [HideInInspector] public bool isPreConquered;
        [HideInInspector] public Placement.Owner owner = Placement.Owner.neutralPlayer;

        /// <summary>
        /// Per-scenario weights, each split into player1/player2 values for a sector that is mine
        /// or the enemy's; Unity fills them from the inspector because the fields are public and
        /// the classes are serializable.
        /// </summary>
        public ScenerioParameters valueDefend;
        public ScenerioParameters valueAttack;
        public ScenerioParameters valueHarras;
        public ScenerioParameters valueGather;

        /// <summary>
        /// Read by PositionToResurrectProphet; an empty array falls back to the base position.
        /// </summary>
        [SerializeField] Transform[] _resurrectPoints;
        private PlayersControler.TeamColor _buildingColor;

        private Collider _collider;

        /// <summary>
        /// Nullable, so "no preset" is distinct from any color; when set, ChooseCultFromColor
        /// converts the building to the matching player's cult.
        /// </summary>
        public PlayersControler.TeamColor? cultColorWhichWillBeInitializedOnStart;

        [System.Serializable]
        public class Vfxs {
            public ConqueringEffects conqueringEffects;
        }

        [System.Serializable]
        public class ConqueringEffects {
            public ParticleSystem playerOnClickEffect;
            public ParticleSystem enemyOnClickEffect;
            public ParticleSystem playerFinishedEffect;
            public ParticleSystem enemyFinishedEffect;
        }

        [System.Serializable]
        public class ScenerioParameters {
            public ScenerioPlayerParameters player1;
            public ScenerioPlayerParameters player2;
        }

        [System.Serializable]
        public class ScenerioPlayerParameters {
            public float valueWhenSectorIsMine;
            public float valueWhenSectorIsEnemy;
        }

        /// <summary>
        /// A new random point is picked on each read; Random.Range with ints excludes the upper
        /// bound, so three points give index 0, 1 or 2.
        /// </summary>
        internal override Vector3 PositionToResurrectProphet {
            get {
                if (_resurrectPoints.Length > 0) {
                    return _resurrectPoints[UnityEngine.Random.Range(0, _resurrectPoints.Length)].position;
                }
                return base.PositionToResurrectProphet;
            }
        }

        private Action _onDisable;

        [SerializeField]
        private BuildingTypeDescriptor.TypesOfBuildings _buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;

        /// <summary>
        /// The getter resolves the type from the runtime subclass the first time it is read,
        /// testing in the listed order and caching the first match. If nothing matches, the value
        /// stays Unknown and the checks repeat on every read. Only the setter refreshes the
        /// descriptor, the auto-target flag and the action list.
        /// </summary>
        public BuildingTypeDescriptor.TypesOfBuildings BuildingType {
            get {
                if (_buildingType == BuildingTypeDescriptor.TypesOfBuildings.Unknown) {
                    if (this is Temple) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.Temple;
                    } else if (this is Mine) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.Mine;
                    } else if (this is HQ) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.HQ;
                    } else if (this is Checkpoint) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.CheckPoint;
                    } else if (this is Turret) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.Turret;
                    } else if (this is UndergroundEntranceSpawner) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.UndergroundEntranceSpawner;
                    } else if (this is Gym) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.Gym;
                    } else if (this is PenitentsFactory) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.PenitentsFactory;
                    } else if (this is CollectableObject) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.CollectableObject;
                    } else if (this is DestructableObject) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.DestructableObject;
                    } else if (this is ThoughtControlSystem) {
                        _buildingType = BuildingTypeDescriptor.TypesOfBuildings.ThoughtControlSystem;
                    }
                }
                return _buildingType;
            }
            set {
                // The type is stored first so that Find receives the building with its new type;
                // the next two lines use the descriptor it returns.
                _buildingType = value;
                DescriptorOfThisObject = OnMapObjectDescriptors.buildingDescriptors.Find(this);
                ShouldBeAutoTargeted = DescriptorOfThisObject.canBeAutoTargeted;
                MyActions = DescriptorOfThisObject.GetAvailableActions(this);
            }
        }

        /// <summary>
        /// On the master client the setter also sends a buffered RPC carrying the owner's player
        /// view ID, so clients that join later still receive it; other clients only store the
        /// value.
        /// </summary>
        public Cult LastOwner {
            get {
                return _lastOwner != null ? _lastOwner : Cult.NeutralCult();
            }
            set {
                _lastOwner = value;
                PhotonView photonView = base.photonView;
                if (PhotonNetwork.isMasterClient && photonView != null) {
                    photonView.RPC("SetLastOwner", PhotonTargets.OthersBuffered, _lastOwner.player.photonView.viewID);
                }
            }
        }

        public PlayersControler.TeamColor BuildingColor {
            get {
                return _buildingColor;
            }
            set {
                _buildingColor = value;
            }
        }

        /// <summary>
        /// The bar is tinted as a conquer bar only while the building can be conquered, and is
        /// grayed otherwise.
        /// </summary>
        internal override Color SecondBarColor {
            get {
                return conquerable ? BarsColors.conquer : BarsColors.grayed;
            }
        }

        /// <summary>
        /// The Sector component is cached lazily; when the building has none, the lookup runs again
        /// on every access.
        /// </summary>
        internal Sector Sector {
            get {
                if (_sector == null) {
                    _sector = GetComponent<Sector>();
                }
                return _sector;
            }
        }

        public override string SavingID {
            get {
                // The name is followed by the integer parts of x and y with no separator; the int
                // cast truncates toward zero, so "Mine" at (12.7, -3.2) gives "Mine12-3". The z
                // coordinate is not used.
                return string.Format("{0}{1}{2}", gameObject.name, (int) transform.position.x, (int) transform.position.y);
            }
        }

        /// <summary>
        /// Example: with a limit of 3 and three converters attached this is false, so no new
        /// conqueror can join.
        /// </summary>
        public bool CanAttachConqerer {
            get {
                return _converters.Count < GameMechanicsParameters.buildingStatistics.maxConquerersCount;
            }
        }

        /// <summary>
        /// These three lazy lookups run once each. The selection lights are re-queried while none
        /// is found, but the color-handler array and the collider list are cached even when empty.
        /// Colliders only come from this object, not from its children.
        /// </summary>
        private ResourceBuildingSelectionVisualization SelectionLights {
            get {
                if (_selectionLights == null) {
                    _selectionLights = GetComponentInChildren<ResourceBuildingSelectionVisualization>();
                }

                return _selectionLights;
            }
        }

        private ColorHandler[] ColorHandlers {
            get {
                if (_colorHandler == null) {
                    _colorHandler = GetComponentsInChildren<ColorHandler>();
                }
                return _colorHandler;
            }
        }

        private List<Collider> Colliders {
            get {
                if (_colliders == null) {
                    _colliders = GetComponents<Collider>().ToList();
                }
                return _colliders;
            }
        }

        protected override ECategoryEntry MainCategory {
            get {
                return ECategoryEntry.Facility;
            }
        }

        private Sector _sector;
        private Coroutine _resetConverting;
        private ResourceBuildingSelectionVisualization _selectionLights;
        private ColorHandler[] _colorHandler;
        private List<Collider> _colliders;

        /// <summary>
        /// Shows the remaining hack time only to players outside the owner's team. The full conquer
        /// period is scaled by the faith still left and then shared among the attached converters,
        /// with at least one counted. Example: a 20 s period with 50 of 100 faith gives 10 s, or 5
        /// s each with two converters.
        /// </summary>
        public override LabelData LabelData {
            get {
                if (conquerable && !IsLocalPlayerTeam) {
                    float conqueringTime = TimePeriods.maxBuildingConquer * ContainingFaith / MaxContainingFaith;
                    float timePerConqueror = conqueringTime / Mathf.Max(1, _converters.Count);
                    return new LabelData("Condition|HackTime", timePerConqueror);
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Arsenal can only arise from the serialized field or the setter, since the getter's type
        /// checks never produce it. An HQ is interactable only while a non-neutral cult owns it,
        /// and every other type returns false.
        /// </summary>
        public bool IsInteractable {
            get {
                switch (BuildingType) {
                    case BuildingTypeDescriptor.TypesOfBuildings.Temple:
                    case BuildingTypeDescriptor.TypesOfBuildings.Mine:
                    case BuildingTypeDescriptor.TypesOfBuildings.CheckPoint:
                    case BuildingTypeDescriptor.TypesOfBuildings.Gym:
                    case BuildingTypeDescriptor.TypesOfBuildings.PenitentsFactory:
                    case BuildingTypeDescriptor.TypesOfBuildings.Arsenal:
                        return true;

                    case BuildingTypeDescriptor.TypesOfBuildings.HQ:
                        return !Cult.IsNeutral;
                }

                return false;
            }
        }

        private SpotAroundBuildingManager _spotAroundBuildingManager;

        /// <summary>
        /// Every building starts neutral and is registered with PersonManager. A maxAttachedPeople
        /// value of 999 acts as no practical limit. Per-frame updates are requested only when a
        /// Collider exists, because FogOfWarWork toggles that collider.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            maxAttachedPeople = 999;
            Cult = Cult.NeutralCult();
            CGC.i.PersonManager.AddBuilding(this);
            if (projectorObject) {
                projectorObject.myBuilding = this;
            }

            _collider = GetComponent<Collider>();
            shouldBeUpdated = (_collider != null);

            // An empty hook in this class, left for subclasses to fill their AI weights.
            SetAIGainValues();
        }

        /// <summary>
        /// The preset color is applied before late initialization. If sectors are not ready yet,
        /// the callback is registered and then unregisters itself after running once.
        /// </summary>
        protected virtual void Start() {
            ChooseCultFromColor();

            if (CGC.i.NetworkSceneLauncher.readyToSectorInit) {
                LateInitialization();
            } else {
                CGC.i.NetworkSceneLauncher.RegisterOnSectorInitReady(OnLateInitialization);
            }
        }

        internal override void InitializeFromDescriptor() {
            base.InitializeFromDescriptor();
            VisionRange = DescriptorOfThisObject.fogOfWarVisualRange;
            InitializeFoWRevealerFromDescriptor();

            // The faith starts full, which means the current owner holds the building completely.
            ContainingFaith = MaxContainingFaith;
        }

        /// <summary>
        /// Outside play mode the color is only stored, for Start to apply later; during play the
        /// conversion happens at once.
        /// </summary>
        public void SetToCultOfColor(PlayersControler.TeamColor color) {
            cultColorWhichWillBeInitializedOnStart = color;
            if (Application.isPlaying) {
                ChooseCultFromColor();
            }
        }

        /// <summary>
        /// Every player whose color matches triggers a ForceInstantConvert, so if colors repeat,
        /// the last match in the list wins. With no match, nothing changes.
        /// </summary>
        void ChooseCultFromColor() {
            if (cultColorWhichWillBeInitializedOnStart.HasValue) {
                foreach (var player in CGC.i.PlayersControler.players) {
                    if (player.PlayerColor == cultColorWhichWillBeInitializedOnStart) {
                        ForceInstantConvert(player.Cult, true);
                    }
                }
            }
        }

        /// <summary>
        /// Besides the forced neutral conversion, each color-adjustable object is told to swap to
        /// its finished-conversion state.
        /// </summary>
        public void RevertToNeutral() {
            ForceInstantConvert(Cult.NeutralCult(), true);
            foreach (AdjustToPlayerColorHandler handler in colorAdjustableObjects) {
                handler.ChangeObjectOnConvertFinish();
            }
        }

        [PunRPC]
        protected void SetLastOwner(int playerId) {
            // The master already holds the value and is the one that sent the RPC. Clients assign
            // through the setter, whose master-only check keeps them from sending it again.
            if (!PhotonNetwork.isMasterClient) {
                LastOwner = PhotonView.Find(playerId).GetComponent<Player>().Cult;
            }
        }

        /// <summary>
        /// Reads must mirror the write order exactly: base data first, then wasInvoked, then the
        /// color.
        /// </summary>
        public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
            base.OnPhotonSerializeView(stream, info);
            if (stream.isWriting) {
                stream.SendNext(wasInvoked);
                stream.SendNext(_buildingColor);
            } else {
                wasInvoked = (bool) stream.ReceiveNext();
                _buildingColor = (PlayersControler.TeamColor) stream.ReceiveNext();
            }
        }

        /// <summary>
        /// Only buildings owned by the local player's cult get a counter. For any other owner the
        /// existing counter is destroyed and null is returned. Creating a new counter does not
        /// destroy an existing one.
        /// </summary>
        protected BuildingPeopleCounter CreatePeopleCounter() {
            if (Cult != CGC.i.PlayersControler.localPlayer.Cult) {
                if (peopleCounter) { Destroy(peopleCounter.gameObject); }
                return null;
            }

            BuildingPeopleCounter newCounter = Instantiate<BuildingPeopleCounter>(GameFlowController.i.PrefabsManager.UI.buildingPeopleCounter);
            if (newCounter != null) {
                newCounter.myBuilding = this;
            }

            return newCounter;
        }

        public virtual void WhenInside() {

        }

        /// <summary>
        /// Removes only the first child of ownershipParticle. Destroy takes effect at the end of
        /// the frame, so childCount stays the same until then.
        /// </summary>
        protected void ChooseOwnershipParticle() {
            if (ownershipParticle != null && ownershipParticle.transform.childCount != 0) {
                Destroy(ownershipParticle.transform.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// This must run while LastOwner still holds the previous owner; FinishConverting calls it
        /// before assigning LastOwner = newCult.
        /// </summary>
        private void GrantConquerAchievements() {
            if (IsLocalPlayerFaction) {
                Achievements.Unlock(EAchievement.HackedFirstBuilding);
                if (LastOwner.IsEnemy) {
                    Achievements.Unlock(EAchievement.HackEnemyBuilding);
                }
            }
        }

        public override void SetPicked(bool set) {
            base.SetPicked(set);
            // The ownership particle follows selection on every building except an HQ.
            if (GetComponent<HQ>() == null && ownershipParticle != null) {
                ownershipParticle.SetActive(set);
            }
        }

        /// <summary>
        /// Only runs when fog of war is enabled. Buildings of the revealing faction are always
        /// shown; others are shown only where that faction has revealed their coordinate, and
        /// WasSeenOnce latches on the first sighting. Renderers and the collider change only when
        /// visibility flips, so a hidden building cannot be clicked.
        /// </summary>
        protected override void FogOfWarWork() {
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar) {
                if (ShowTheObjectNoMatterWhat) {
                    ShouldBeShown = true;
                } else if (this.Faction != FogOfWar.RevealFactionInt) {
                    if (FogOfWar.IsPositionRevealedByFaction(fogOfWarCoordinate, FogOfWar.RevealFactionInt)) {
                        ShouldBeShown = true;
                        if (!WasSeenOnce) {
                            WasSeenOnce = true;
                        }
                    } else {
                        ShouldBeShown = false;
                    }
                } else {
                    ShouldBeShown = true;
                }

                if (ShouldBeShown != IsShownForLocalPlayer) {
                    AdjustRenderersAndImagesToFogOfWar();
                    shouldBeUpdated = (_collider != null);
                    if (shouldBeUpdated) {
                        _collider.enabled = ShouldBeShown;
                    }
                    IsShownForLocalPlayer = ShouldBeShown;
                }
            }
        }

        /// <summary>
        /// Cooldowns tick before the visibility update in each frame.
        /// </summary>
        public override void CustomUpdate() {
            base.CustomUpdate();
            Cooldowns();
            FogOfWarWork();
        }

        void OnLateInitialization() {
            LateInitialization();
            // Unregistering here makes the sector-ready callback fire only once.
            CGC.i.NetworkSceneLauncher.UnRegisterOnSectorInitReady(OnLateInitialization);
        }

        /// <summary>
        /// Runs only when no bound point is linked yet. A bound point found by the raycast is tied
        /// to this building's Sector and colored on the minimap, which covers buildings converted
        /// before Start.
        /// </summary>
        void LateInitialization() {

            if (currentBoundPoint == null) {
                RaycastToLookForBoundpoint();
                Sector sector = GetComponent<Sector>();
                if (currentBoundPoint != null && sector != null) {
                    currentBoundPoint.sector = sector;

                    SetMinimapSectorColor(); //initialize minimap color for sectors, if building with boundpoint is set to convert after start
                }
            }
        }
        
        /// <summary>
        /// The faith step is MaxContainingFaith divided by the full conquer period and rounded up,
        /// for example 100 faith over a 25 s period gives 4 per call. Rounding up keeps the step at
        /// least 1.
        /// </summary>
        public void TryConquer(PersonObject conquerer) {
            var conqeringTime = TimePeriods.maxBuildingConquer;
            var addConqeringFaithValue = Mathf.CeilToInt(MaxContainingFaith / conqeringTime);
            TryConvert(conquerer.Cult, addConqeringFaithValue, conquerer);
        }

        /// <summary>
        /// Order matters here. The old cult drops the building before the base call, and the cult
        /// read after that call gains it. The base call always receives false for changeStrategy.
        /// Achievements and the bound point's Conquer see the previous owner, and only after that
        /// is LastOwner replaced. The faith is refilled last, so the new owner starts with full
        /// hold.
        /// </summary>
        protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy, bool visualizationAndAchievements) {
            if (Cult != null) {
                Cult.RemoveBuilding(this);
            }
            base.FinishConverting(newCult, newFaithValue, false, visualizationAndAchievements);
            Cult.AddBuilding(this);
            BuildingColor = newCult.player.PlayerColor;
            SectorColorChange(newCult);
            ChooseOwnershipParticle();
            // Any cult other than the neutral one counts as conquered, so a revert to neutral
            // clears the flag.
            conquered = (newCult != Cult.NeutralCult());

            if (conquered && TargetPointer != null) {
                TargetPointer.SetActive(true);
            }

            if (conquered && Sector != null) {
                Sector.CaptureSector(Cult.player.LiterallyPlayerColor);
            }
                        
            if (visualizationAndAchievements) {
                GrantConquerAchievements();
            }
            // This runs on every finish, including a conversion to the neutral cult.
            Cult.player.IncrementStructuresHackedCounter();

            if (currentBoundPoint != null) {
                currentBoundPoint.Conquer(LastOwner);
            }

            LastOwner = newCult;

            if (circuitBoard != null) {
                circuitBoard.gameObject.SetActive(false);
            }

            ContainingFaith = MaxContainingFaith;
        }

        /// <summary>
        /// Updates who owns the sector and recolors the first bound point's material. The neutral
        /// check reads the building's current Cult, and a neutral owner makes the color fully
        /// transparent. Editing sharedMaterial changes every renderer that uses that material.
        /// </summary>
        protected void SectorColorChange(Cult newCult) {
            if (Sector != null) {
                Sector.CurrentCultOwner = newCult;
                Sector.CurrentColorOwner = newCult.player.PlayerColor;
                if (Sector.BoundPoints.Count > 0 && Sector.BoundPoints[0] != null) {
                    var mr = Sector.BoundPoints[0].GetComponent<MeshRenderer>();
                    if (mr != null && mr.sharedMaterial != null) {
                        Color color = mr.sharedMaterial.color;
                        if (Cult == Cult.NeutralCult()) {
                            color.a = 0f;
                        } else {
                            color = Cult.player.Team.MinimapTeamColor;
                        }
                        mr.sharedMaterial.SetColor("_Color", color);
                    }
                }

                SetMinimapSectorColor();
            }
        }

        /// <summary>
        /// The team color is brightened by 1.5 on RGB while alpha is kept, so (0.4, 0.6, 1, 1)
        /// becomes (0.6, 0.9, 1.5, 1), and the region blinks for 5 s.
        /// </summary>
        private void SetMinimapSectorColor() {
            if (Sector != null && (Sector.BoundPoints.Count > 0 && Sector.BoundPoints[0] != null)) {                
                var uiRegionImage = Sector.BoundPoints[0].GetComponent<BoundPoint>().uiRegionImage;
                if (uiRegionImage != null) {
                    var hdrColor = Cult.player.Team.MinimapTeamColor * new Vector4(1.5f, 1.5f, 1.5f, 1f);
                    StartCoroutine(MinimapRegionColorBlinkOnChange(uiRegionImage, hdrColor, 5f));
                }
            }
        }

        /// <summary>
        /// PingPong(time*1.5, 1) runs 0→1→0 about every 1.33 s, fading the image between the bright
        /// color and clear. When the time is up, the image keeps the plain team color of the cult
        /// that owns the building at that moment.
        /// </summary>
        private IEnumerator MinimapRegionColorBlinkOnChange(Image uiRegionImage, Color colorToLerp, float blinkingTime) {
            float destroyTime = CGC.time + blinkingTime;
            while (CGC.time < destroyTime) {
                uiRegionImage.color = Color.Lerp(colorToLerp, Color.clear, Mathf.PingPong(CGC.time*1.5f, 1f));
                yield return null;
            }
            uiRegionImage.color = Cult.player.Team.MinimapTeamColor;
        }

        /// <summary>
        /// Picks the player or enemy click effect by whether the converting cult is on the local
        /// player's team, then plays the capture sound at the building.
        /// </summary>
        protected override void StartConverting(Cult convertersCult) {
            var conqueringVfx = vfxs.conqueringEffects;
            var effect = convertersCult.IsLocalPlayerTeam ?  conqueringVfx.playerOnClickEffect : conqueringVfx.enemyOnClickEffect;
            effect.Play();

            AudioController.AudioSfxStartBuildingCapture(transform.position);
        }

        protected override void DuringConvertActions() {

        }

        protected override void ConversionStopped() {
            base.ConversionStopped();
            // Both effects are stopped, because the one that was started is not recorded.
            vfxs.conqueringEffects.playerOnClickEffect.Stop();
            vfxs.conqueringEffects.enemyOnClickEffect.Stop();
        }

        /// <summary>
        /// Cult is already the new owner here, so the effect follows the winner's team; each
        /// finished effect may be unassigned and is checked for null.
        /// </summary>
        protected override void SpawnFinishConvertingEffects() {
            if (Cult.IsLocalPlayerTeam) {
                if (vfxs.conqueringEffects.playerFinishedEffect != null) {
                    vfxs.conqueringEffects.playerFinishedEffect.Play();
                }
            } else if (vfxs.conqueringEffects.enemyFinishedEffect != null) {
                vfxs.conqueringEffects.enemyFinishedEffect.Play();
            }

            AnalogGlitch(Cult);
            OnFinishedConvertingSound(Cult);
        }

        /// <summary>
        /// The screen glitch fires only when the local faction wins the building and the main
        /// camera has an AnalogGlitch component.
        /// </summary>
        private static void AnalogGlitch(Cult newCult) {
            var analogGlitch = CGC.i.mainCamera.GetComponent<Kino.AnalogGlitch>();
            if (newCult.IsLocalPlayerFaction && analogGlitch != null) {
                analogGlitch.ActivateGlitch();
            }
        }

        /// <summary>
        /// The two sounds are decided separately: the lost sound plays when LastOwner is the local
        /// cult, and the conquered sounds play when the new cult is the local one.
        /// </summary>
        private void OnFinishedConvertingSound(Cult newCult) {
            if (LastOwner == LocalPlayer.Cult) {
                BuildingLostSound();
            }
            if (newCult == LocalPlayer.Cult) {
                BuildingConqueredSound();
                AudioController.AudioSfxBuildingConquered(transform.position);
            }
        }

        protected virtual void BuildingConqueredSound() {

        }
        protected virtual void BuildingLostSound() {

        }

        /// <summary>
        /// Any push from another cult restarts the reset coroutine, so faith only drifts back after
        /// a full decreaseConvertTime passes with no new push. IsDuringConverting is read before
        /// the base call, which lets the "base is being hacked" voice line play when a conversion
        /// starts on a non-neutral building attacked by a non-local cult. The circuit board appears
        /// during conversion, and FinishConverting hides it again.
        /// </summary>
        protected override void ContinuesConvert(Cult newCult, int valueChange) {
            if (Cult != newCult) {
                if (_resetConverting != null) {
                    StopCoroutine(_resetConverting);
                }
                _resetConverting = StartCoroutine(ResetConverter());
            }

            if (!IsDuringConverting && newCult != CGC.i.PlayersControler.localPlayer.Cult && Cult != Cult.NeutralCult()) {
                AudioController.AudioVoBaseIsBeeingHacked();
            }

            HandleBuildingProjector(newCult, valueChange);
            if (circuitBoard != null && !circuitBoard.gameObject.activeInHierarchy) {
                circuitBoard.gameObject.SetActive(true);
            }
            base.ContinuesConvert(newCult, valueChange);
            
            BorderIndicatorBehaviour(newCult);
        }

        /// <summary>
        /// After the delay, the coroutine pushes faith back toward the current owner once per
        /// second until it is full. A rate that truncates to 0 skips the push but keeps the loop
        /// waiting. The handle is cleared at the end so ContinuesConvert knows nothing is running.
        /// </summary>
        private IEnumerator ResetConverter() {
            yield return new WaitForSeconds(TimePeriods.decreaseConvertTime);
            while (ContainingFaith < MaxContainingFaith) {
                var decreaseConvertingRate = (int)GameMechanicsParameters.personStatistics.decreaseConvertingRate;
                if (decreaseConvertingRate > 0) {
                    TryPassiveConvert(Cult, decreaseConvertingRate);
                }
                yield return new WaitForSeconds(1f);
            }
            _resetConverting = null;
        }

        /// <summary>
        /// Warns only when the local player's own building is attacked by another cult. The danger
        /// particle is created once and then stays in the field.
        /// </summary>
        private void BorderIndicatorBehaviour(Cult newCult) {
            if (newCult != Cult && Cult == CGC.i.PlayersControler.localPlayer.Cult) {
                if (_borderIndicator != null) {
                    _borderIndicator.ShowIndicator(BorderIndicator.Type.Danger);
                }

                if (beingConqueredParticle == null) {
                    beingConqueredParticle = Instantiate(PrefabsManager.UI.beingConqueredParticle, transform);
                }
            }
        }

        public void HandleBuildingProjector(Cult newCult, int valueChange) {
            if (projectorObject != null) {
                
            }
        }

        /// <summary>
        /// These empty overrides stop the base behavior, so buildings neither earn nor pray.
        /// </summary>
        public override void Earn(PersonObject pObj) {
        }

        public override void Pray(PersonObject pObj) {
        }

        /// <summary>
        /// The target chooser is alerted even when no damage is applied. Damage reaches the base
        /// only when god mode is off and the building is destroyable.
        /// </summary>
        public override void doDamage(IAtackable attacker, bool notFromInteraction = true) {
            OnMapObject killer = attacker.getKiller();
            if (MapObject.targetChooser != null) {
                MapObject.targetChooser.AlertOnReceivedDamage(killer);
            }
            if (!this.godModeEnabled) {
                if (this.isDestroyable) {
                    base.doDamage(attacker, notFromInteraction);
                }
            }
        }

        /// <summary>
        /// A building never reports itself as dead.
        /// </summary>
        public override bool IsDead() {
            return false;
        }

        public override void Die() {
            base.Die();
            CGC.i.PersonManager.RemoveOnMapObjectFromListWhenDead(this);
        }

        /// <summary>
        /// When disabling, the disable listeners fire and the being-seen callback is removed.
        /// Colliders, this component and the visual parts then follow the flag.
        /// </summary>
        public void SetBuildingEnabled(bool enable) {
            if (mapPointer != null) {
                mapPointer.SetEnabled(enable);
            }

            if (!enable && _onDisable != null) {
                _onDisable();
                UnregisterOnBeingSeen(CGC.i.PersonManager.OnMapObjectBeingSeen);
            }
            foreach (var collider in Colliders) {
                collider.enabled = enable;
            }
            enabled = enable;
            SetEnableComponents(enable);
        }

        /// <summary>
        /// Each color handler's renderer is reset to its neutral materials before the handler is
        /// toggled. When enabling, Initialize then reapplies the owner's look.
        /// </summary>
        private void SetEnableComponents(bool enableComponent) {
            if (hologramObject != null) {
                hologramObject.gameObject.SetActive(enableComponent);
            }
            if (SelectionLights != null) {
                SelectionLights.enabled = enableComponent;
            }
            foreach (var colorHandler in ColorHandlers) {
                if (colorHandler != null) {
                    var rend = colorHandler.GetComponent<Renderer>();
                    rend.sharedMaterials = colorHandler.materials.neutralMaterials.ToArray();
                    colorHandler.enabled = enableComponent;
                    if (enableComponent) {
                        colorHandler.Initialize();
                    }
                }
            }
        }

        protected virtual void SetAIGainValues() {
        }

        /// <summary>
        /// The gain scales with level: level 0 keeps it unchanged and level 2 triples it.
        /// </summary>
        public override float CurrentGain() {
            return base.CurrentGain() * ((int)Level + 1);
        }

        /// <summary>
        /// The returned action removes exactly this listener, so a caller can unsubscribe without
        /// keeping the delegate.
        /// </summary>
        public Action RegisterOnDisable(Action onDisable) {
            _onDisable += onDisable;
            return () => {
                _onDisable -= onDisable;
            };
        }

        /// <summary>
        /// The building must be conquerable and held by a different cult, and the base check must
        /// also pass.
        /// </summary>
        private bool CanBeingConquered(Cult newCult) {
            var compareCult = newCult != Cult && conquerable;
            return compareCult && base.CanBeingConverted(newCult);
        }

        internal bool CanBeingConverted(OnMapObject conquerer) {
            // A converter that is already attached passes even at the limit; with a cap of 3 and
            // three attached, one of those three may continue but a fourth may not.
            var canBeingConverted = CanAttachConqerer || _converters.Contains(conquerer);
            return canBeingConverted && CanBeingConquered(conquerer.Cult);
        }

        internal override bool CanBeingConverted(Cult newCult) {
            // This cult-only check always needs a free converter slot.
            return CanAttachConqerer && CanBeingConquered(newCult);
        }

        public void TryCreateBars() {
            if (conquerable) {
                CreateAndInitializeBars();
            }
        }

        /// <summary>
        /// The bars' images are added to fog-of-war handling before Initialize, so they hide
        /// together with the building.
        /// </summary>
        protected override void CreateAndInitializeBars() {
            var conquerableBuildingBars = PrefabsManager.UI.bars.conquerableBuildingBars;
            var listBuildingBars = Instantiate<ConquerableBuildingBars>(conquerableBuildingBars);

            AddChildrenImagesToFogOfWar(listBuildingBars);

            listBuildingBars.Initialize(this);
        }

        internal override void CustomOnBecameVisible() {
            // The flag keeps the building from being added to the glossary more than once.
            if (!_isUnitAlreadyInGlossary) {
                AddToGlossary();
                _isUnitAlreadyInGlossary = true;
            }
        }

        internal override bool CanUseFaith(int faithCost) {
            // An error is logged on every call, then the base result is returned unchanged.
            Debug.LogError("building is using own faith");
            return base.CanUseFaith(faithCost);
        }

        public bool IsOfTypeAndConquerable(BuildingTypeDescriptor.TypesOfBuildings buildingType, Cult myCult) {
            // Unknown works as a wildcard that matches any type; the building must also belong to
            // another cult and be conquerable.
            return (BuildingType == buildingType || buildingType == BuildingTypeDescriptor.TypesOfBuildings.Unknown) && Cult != myCult && conquerable;
        }

        /// <summary>
        /// Both spot methods need InitializeSpotsManager to have run first.
        /// </summary>
        public SpotAroundBuilding OccupySpot() {
            return _spotAroundBuildingManager.OccupySpot();
        }

        public void FreeSpot(SpotAroundBuilding spotAroundBuilding) {
            _spotAroundBuildingManager.FreeSpot(spotAroundBuilding);
        }

        internal void InitializeSpotsManager() {
            if (_spotAroundBuildingManager != null) {
                // A second call only logs, then replaces the existing manager.
                Debug.LogError("ERROR! SpotsManager instance already exists!");
            }
            _spotAroundBuildingManager = new SpotAroundBuildingManager(this);
        }
    }

}
