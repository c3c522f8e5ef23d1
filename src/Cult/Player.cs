/*
 * Holds one participant's side of a match on a Photon view: its cult, dogma unlocks, squads,
 * statistics counters and the order pipeline that turns input into unit commands. Awake builds the
 * DogmaManager, the stats holder and an OrderGiver bound to the cult. When a UnitInput is present,
 * it also wires marquee selection and the squad manager to that OrderGiver, and the selection,
 * action and movement members then forward to it. Network members go through Photon RPCs, with the
 * master client doing destruction and teleports. Save and Load use keys prefixed with SavingID,
 * and Load restores dogmas before the abstract SelectProperCult picks a cult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Photon;
using ES3Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
#pragma warning disable 1570



namespace Cult {
    public abstract class Player : PunBehaviour, ISavable {
        private UnityAction<OnMapObject> _onMapObjectSelected;
        private UnityAction<OnMapObject> _onMapObjectDeselected;
        public PlayerStatsHolder playerStats;
        public bool defeated;
        public List<Squad> Squads = new List<Squad>();


        /// <summary>
        /// Records every object god mode was switched on for, so DisableGodMode switches off
        /// exactly these even if the cult's lists changed in between.
        /// </summary>
        private List<OnMapObject> _forWhoEnabled = new List<OnMapObject>();
        public PersonObject prophet;
        public OnMapObject _delayedMouseOverObject;
        public int indexInTeam;
        internal int playerIndex;
        internal bool disabledPriestProtectionFromConverting;
        internal int slot;
        protected UnitInput _unitInput;
        protected OrderGiver orderGiver;
        protected int _promotedHackers;
        public bool skipNextTutorial;
        private OnMapObject _mouseOver;
        private Team _team;
        private int _skillPoints;
        public int UnitsLostCounter { get { return _unitsLostCounter; } }
        public int EnemiesKilledCounter { get { return _enemiesKilledCounter; } }
        public int EnemiesConvertedCounter { get { return _enemiesConvertedCounter; } }
        public int CitizensConvertedCounter { get { return _citizensConvertedCounter; } }
        public int StructuresHackedCounter { get { return _structuresHackedCounter; } }
        public int CryptoCollected { get { return _cryptoCollected; } }
        public int FaithCollected { get { return _faithCollected; } }

        /// <summary>
        /// Read from CGC.i on first use and then cached, so later reads no longer go through CGC.i.
        /// </summary>
        private PlayersControler PlayersController {
            get {
                if (_playersControllers == null) {
                    _playersControllers = CGC.i.PlayersControler;
                }

                return _playersControllers;
            }
        }

        /// <summary>
        /// The base player keeps no faith buffer when using skills; subclasses may return a nonzero
        /// percent.
        /// </summary>
        public virtual int SkillUseFaithBufferPercent
        {
            get { return 0; }
        }

        private float _hooverDownTime;
        private float _lastTimeChecked;
        private DogmaManager _dogmaManager;
        [ReadOnly] [SerializeField] private Cult _cult;
        private int? _faction;
        protected int _unitsLostCounter;
        protected int _enemiesKilledCounter;
        protected int _enemiesConvertedCounter;
        protected int _citizensConvertedCounter;
        protected int _structuresHackedCounter;
        protected int _cryptoCollected;
        protected int _faithCollected;
        private PlayersControler _playersControllers;
        internal DogmaManager DogmaManager {
            get { return _dogmaManager; }
            private set { _dogmaManager = value; }
        }

        /// <summary>
        /// Identifies this player across clients; RpcSetTeam receives it and uses PhotonView.Find
        /// to reach the same player on the other side.
        /// </summary>
        public int NetId {
            get { return photonView.viewID; }
        }

        public Player OppositePlayer
        {
            get { return PlayersController.GetOppositePlayer(this); }
        }

        private float _lastPersonAttackedTimeStampTime;
        private float _lastBelieverEngagementTimestamp;

        public float LastPersonAttackedTimeStamp
        {
            get { return _lastPersonAttackedTimeStampTime; }
            set { _lastPersonAttackedTimeStampTime = value; }
        }

        public float LastBelieverEngagementTimestamp
        {
            get
            {
                return _lastBelieverEngagementTimestamp;
            }
            set
            {
                _lastBelieverEngagementTimestamp = value;
            }
        }

        /// <summary>
        /// Takes the later of the two timestamps: a believer engagement at 12.0 and a person attack
        /// at 15.5 give 15.5.
        /// </summary>
        public float LastEngagementTimestamp
        {
            get
            {
                return Mathf.Max(LastBelieverEngagementTimestamp, LastPersonAttackedTimeStamp);
            }
        }

        public string SavingID { get; set; }


        public ActionBase ActivatedAction {
            get { return orderGiver.SelectedAction; }
            set { orderGiver.SelectedAction = value; }
        }

        /// <summary>
        /// Returns the stored object only while the hover delay has not yet passed since
        /// _hooverDownTime. With a delay of 0.5 and a hover at 10.0, a read at 10.3 gives the
        /// object and a read at 10.6 gives null.
        /// </summary>
        public OnMapObject DelayedMouseOverObject {
            get {
                if (CGC.time - _hooverDownTime > GameFlowController.i.GameMechanicsParameters.timePeriods.hooveringDelayForOrders) {
                    return null;
                }

                return _delayedMouseOverObject;
            }
        }

        public OnMapObject MouseOver {
            get { return _unitInput.MouseOver; }
        }


        public Squad SelectedSquad {
            get {
                return orderGiver.SelectedSquad;
            }
        }

        public bool IsAnySelected {
            get {
                return orderGiver.IsAnySelected;
            }
        }

        /// <summary>
        /// Creates an empty Cult on first read when none was assigned or serialized, so callers
        /// such as Awake never get null.
        /// </summary>
        public Cult Cult {
            get {
                if (_cult == null) {
                    _cult = new Cult();
                }

                return _cult;
            }
            set { _cult = value; }
        }

        public Team Team {
            get { return _team; }
            // The inequality check lets a client that already holds this team send nothing. This
            // is what ends the exchange when RpcSetTeam on another client assigns the same team
            // through this setter. Null teams and offline play are never broadcast.
            set
            {
                if (_team != value)
                {
                    _team = value;
                    if (_team != null && !PhotonNetwork.offlineMode)
                    {
                        photonView.RPC("RpcSetTeam", PhotonTargets.Others, NetId, _team.NetId);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves both view IDs on the receiving client and assigns through the Team setter, so
        /// the team's own view must exist there already.
        /// </summary>
        [PunRPC]
        protected void RpcSetTeam(int playerID, int TeamID)
        {
            PhotonView.Find(playerID).GetComponent<Player>().Team = PhotonView.Find(TeamID).GetComponent<Team>();
        }

        public PlayersControler.TeamColor PlayerColor {
            get { return this.Team.teamColor; }
        }

        /// <summary>
        /// Other players on the local player's team show the shared allied color. The local player
        /// and every enemy use their team's palette entry at indexInTeam.
        /// </summary>
        public Color LiterallyPlayerColor {
            get {
                if (CGC.i.PlayersControler.localPlayer.Team == this.Team && CGC.i.PlayersControler.localPlayer != this) {
                    return GameFlowController.i.GameMechanicsParameters.colors.alliedColor;
                }

                return this.Team.playersColors[indexInTeam];
            }
        }


        /// <summary>
        /// Cached from the team color on the first read; a later change of Team does not update the
        /// cached faction.
        /// </summary>
        public int Faction {
            get {
                if (_faction == null) {
                    _faction = (int) this.Team.teamColor;
                }

                return _faction.Value;
            }
        }

        internal UnitInput UnitInput {
            get { return _unitInput; }
        }

        public bool IsLocal {
            get { return this==CGC.i.PlayersControler.localPlayer; }
        }


        /// <summary>
        /// Swaps in the controller's cult for the chosen ID and links it back to this player. The
        /// cult's creed is then unlocked unless it is the blank creed or is already unlocked.
        /// </summary>
        public void SelectCult(Cult.AvailableCults chosenCult)
        {
            Cult = CGC.i.PlayersControler.getCultByID(chosenCult);
            Cult.player = this;
            Dogma.PossibleDogmas cultDogma = Cult.creed;
            if (cultDogma != Dogma.PossibleDogmas.BlankCreed && !DogmaManager.IsDogmaUnlocked(cultDogma))
            {
                DogmaManager.UnlockDogma(cultDogma, true, false, false);
            }
        }

        /// <summary>
        /// The DogmaManager has to exist before UnlockMainDogmas runs. The Cult getter supplies a
        /// cult for the OrderGiver even when none is set yet. Marquee selection and the squad
        /// manager are initialized only when a UnitInput component is present.
        /// </summary>
        protected virtual void Awake() {
            DogmaManager = new DogmaManager(this);
            playerStats = new PlayerStatsHolder(this);
            _unitInput = GetComponent<UnitInput>();
            var marqueSelection = GetComponent<MarqueeSelection>();
            var squadManager = GetComponent<SquadManager>();
            UnlockMainDogmas();
            orderGiver = new OrderGiver(this.Cult);

            if (_unitInput != null) {
                orderGiver.Initialize(_unitInput);
                var visualSupport = new OrderGiverEffects(orderGiver);

                if (marqueSelection != null) {
                    marqueSelection.Initialize(orderGiver, Cult);
                }

                if (squadManager != null) {
                    squadManager.Initialize(orderGiver);
                }
            }
  
        }

        [ButtonAttribute]
        public virtual void UnlockAllDogmas() {
            // Casts each index to the dogma enum, so this covers every dogma only when the enum
            // values run from 0 to count minus one. Descriptors flagged as not used in game are
            // skipped, and the map's main dogmas are unlocked again at the end.
            for (int i = 0; i < Enum.GetValues(typeof (Dogma.PossibleDogmas)).Length; i++) {
                var dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType((Dogma.PossibleDogmas) i);
                if (!dogmaDescriptor.isNotUsedInGame)
                {
                    DogmaManager.UnlockDogma((Dogma.PossibleDogmas) i, true, false, false);
                }
            }

            UnlockMainDogmas();
        }

        /// <summary>
        /// Unlocks every dogma listed in the current map settings, with the same flags used
        /// elsewhere in this class.
        /// </summary>
        protected virtual void UnlockMainDogmas() {
            foreach (var dogma in CGC.i.mapSettings.unlockedDogmas) {
                DogmaManager.UnlockDogma(dogma, true, false, false);
            }
        }

        public abstract void SelectProperCult();
        public abstract void DefaultSquadsInitialization();

        internal List<PersonObject> GetListOfUnitsOfType(EPersonType unitType) {
            return Cult.GetListOfUnitsOfType(unitType);
        }


        /// <summary>
        /// The owning side writes the slot and remote copies read it. The write and read sequence
        /// must stay identical on both sides for the stream to line up.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
            if (stream.isWriting) {
                stream.SendNext(slot);
            } else {
                slot = (int)stream.ReceiveNext();
            }
        }

        internal bool SelectAction(ActionBase.PossibleActions actionType) {
            return orderGiver.SelectAction(actionType);
        }


        public virtual void UseAction(ActionBase action, OnMapObject overrideExecutingUnitOrSquad = null, bool isSquadMember = false) {
            orderGiver.TryToSelectAndUseAction(action);
        }

        /// <summary>
        /// On the server, other clients get the object destroyed locally after the delay, and this
        /// side starts the networked destroy through CmdDestroyThis. Any other client asks the
        /// master client to run CmdDestroyThis.
        /// </summary>
        public void DestroyThis(GameObject obj, float delay)
        {
            if (Server.IsServer)
            {
                photonView.RPC("RpcDestroyThis", PhotonTargets.Others, obj, delay);
                CmdDestroyThis(obj, delay);
            }
            else
            {
                photonView.RPC("CmdDestroyThis", PhotonTargets.MasterClient, obj, delay);
            }
        }

        [PunRPC]
        private void RpcDestroyThis(GameObject obj, float delay)
        {
            // The master client is excluded because it destroys through DestroyAfterTime instead.
            if (!PhotonNetwork.isMasterClient)
            {
                Destroy(obj, delay);
            }
        }

        [PunRPC]
        private void CmdDestroyThis(GameObject obj, float delay)
        {
            // The coroutine is hosted on CGC.i, so its run does not depend on this component
            // staying alive.
            if (PhotonNetwork.isMasterClient)
            {
                CGC.i.StartCoroutine(DestroyAfterTime(obj, delay));
            }
        }

        /// <summary>
        /// Waits the given delay in seconds and then destroys the object through NetworkServer.
        /// </summary>
        private IEnumerator DestroyAfterTime(GameObject obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            NetworkServer.Destroy(obj);
        }

        /// <summary>
        /// Both pick handlers rebuild the action from its enum ID via ActionFactory. The
        /// master-client checks make the Rpc version run only on non-master clients and the Cmd
        /// version only on the master.
        /// </summary>
        [PunRPC]
        private void RpcPickAction(int actionID)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                UseAction(ActionBase.ActionFactory((ActionBase.PossibleActions)actionID));
            }
        }

        [PunRPC]
        private void CmdPickAction(int actionID)
        {

            if (PhotonNetwork.isMasterClient)
            {
                UseAction(ActionBase.ActionFactory((ActionBase.PossibleActions)actionID));
            }
        }

        /// <summary>
        /// The formation choice flips with the setting. With keepFormationAfterDoubleClick on, a
        /// single click keeps formation and a double click forces the move; with it off, only a
        /// double click keeps formation.
        /// </summary>
        internal virtual void OrderNewDestination(Vector3 destination, Squad squad, bool specialClick = false, bool doubleClick = false) {
            bool keepFormationOnDoubleClick = GameFlowController.i.GameMechanicsParameters.gameMechanics.keepFormationAfterDoubleClick;
            var canKeepFormation = keepFormationOnDoubleClick ? !doubleClick : doubleClick;

            if(canKeepFormation)
                squad.OrderMoveToDestination(destination);
            else
                squad.OrderMoveToDestinationForce(destination);
        }

        /// <summary>
        /// Selects the actor first when one is given, so the move applies to it rather than to
        /// whatever was selected before, then uses the same formation rule as the squad overload.
        /// </summary>
        internal virtual void OrderNewDestination(Vector3 destination, OnMapObject actor = null, bool specialClick = false, bool doubleClick = false) {
            if (actor != null) {
                orderGiver.TryToSelect(actor);
            }

            bool keepFormationOnDoubleClick = GameFlowController.i.GameMechanicsParameters.gameMechanics.keepFormationAfterDoubleClick;
            var canKeepFormation = keepFormationOnDoubleClick ? !doubleClick : doubleClick;

            if(canKeepFormation)
                orderGiver.OrderMoveToPosition(destination);
            else
                orderGiver.OrderMoveToPositionForce(destination);
        }

        internal virtual void PickTargetFor(OnMapObject target, Person actor = null) {
            orderGiver.OrderTarget(target);
            

        }

        /// <summary>
        /// Besides moving the transform, a person also gets its target cleared and both its
        /// reference point and destination set to the new spot, then looks for a boundpoint there.
        /// Other objects are only moved.
        /// </summary>
        private void TeleportGameobject(GameObject obj, Vector3 position) {
            obj.transform.position = position;
            PersonObject personObject = obj.GetComponent<PersonObject>();
            if (personObject != null) {
                personObject.ResetTarget();
                personObject.MovementCommander.referencePoint = position;
                personObject.MovementCommander.NewDestination(position);
                personObject.RaycastToLookForBoundpoint();
            }
        }

        /// <summary>
        /// The master client teleports the selected squad directly. Any other client sends one RPC
        /// per squad member, each carrying that member's network ID.
        /// </summary>
        public void CheatTeleportChosenToLocation(Vector3 position) {
            if (PhotonNetwork.isMasterClient) {
                TeleportSqad(position);
            } else {
                this.SelectedSquad.UseOnAll((OnMapObject member) => {
                    this.photonView.RPC("CmdTeleportUnit", PhotonTargets.MasterClient, member.netId, position);
                });
            }
        }

        /// <summary>
        /// Only PersonObject members of the selected squad move; any other member type stays in
        /// place.
        /// </summary>
        private void TeleportSqad(Vector3 position) {
            this.SelectedSquad.UseOnAll((OnMapObject member) => {
                if (member is PersonObject)
                    TeleportGameobject(member.gameObject, position);
            });
        }

        /// <summary>
        /// Runs only on the master client and teleports any OnMapObject found by its view ID,
        /// whether or not it is a person.
        /// </summary>
        [PunRPC]
        protected void CmdTeleportUnit(int id, Vector3 position) {
            if (PhotonNetwork.isMasterClient) {
                OnMapObject person = PhotonView.Find(id).GetComponent<OnMapObject>();
                TeleportGameobject(person.gameObject, position);
            }
        }

        /// <summary>
        /// Same routing as the squad cheat, but for a single given object.
        /// </summary>
        public void CheatTeleportToLocation(Vector3 position, OnMapObject omo) {
            if (PhotonNetwork.isMasterClient) {
                TeleportGameobject(omo.gameObject, position);
            } else {
                this.photonView.RPC("CmdTeleportUnitOwn", PhotonTargets.MasterClient, omo.netId, position);
            }
        }

        [PunRPC]
        protected void CmdTeleportUnitOwn(int id, Vector3 position) {
            if (PhotonNetwork.isMasterClient) {
                OnMapObject person = PhotonView.Find(id).GetComponent<OnMapObject>();
                TeleportGameobject(person.gameObject, position);
            }
        }

        /// <summary>
        /// Calling this twice adds the same objects twice. DisableGodMode only sets the flag false,
        /// so duplicates have no further effect there.
        /// </summary>
        internal void EnableGodMode() {            
            foreach (var person in this.Cult.belivers) {
                person.godModeEnabled = true;
                _forWhoEnabled.Add(person);
            }
            foreach (var building in this.Cult.buildings) {
                building.godModeEnabled = true;
                _forWhoEnabled.Add(building);
            }
        }

        internal void DisableGodMode() {
            foreach (var mapObject in _forWhoEnabled) {
                mapObject.godModeEnabled = false;
            }
            _forWhoEnabled.Clear();
        }

        /// <summary>
        /// The base player declares no primitive field names and returns null.
        /// </summary>
        public List<string> PrimitiveFields
        {
            get { return null; }
        }

        /// <summary>
        /// Stores the prophet as its index in PersonManager.Persons, writing once for each matching
        /// entry. The dogma manager, cult object and squads each get a SavingID derived from this
        /// player's, which Load must rebuild identically.
        /// </summary>
        public virtual void Save(ES3File writer)
        {
            for (int i = 0; i < CGC.i.PersonManager.Persons.Count; i++)
            {
                if (CGC.i.PersonManager.Persons[i] == prophet)
                {
                    writer.Save(string.Format("{0}prophetID", SavingID), i);
                }
            }

            DogmaManager.SavingID = string.Format("{0} dogmaManager", SavingID);
            DogmaManager.Save(writer);

            this.Cult.cultObject.SavingID = string.Format("{0} cultobject", SavingID);
            this.Cult.cultObject.Save(writer);

            // The squad count is stored first so Load knows how many squad keys to read.
            writer.Save(string.Format("{0}squadsCount", SavingID), Squads.Count);
            for (int i = 0; i < Squads.Count; i++)
            {
                Squads[i].SavingID = String.Format("{0}squad{1}", SavingID, i);
                Squads[i].Save(writer);

            }
            // Primitive data is saved last; Load also reads it last.
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }

        public virtual void Load(ES3File reader)
        {
            // Probes a count key derived from the dogma manager's SavingID. When it is missing,
            // the -1 default skips restoring dogmas, cult, prophet and cult object.
            int ifDogmaManagerSaved = reader.Load<int>(String.Format("countOfUnlockedDogmas{0} dogmaManager", SavingID), -1);
            if (ifDogmaManagerSaved != -1)
            {
                DogmaManager.SavingID = string.Format("{0} dogmaManager", SavingID);
                DogmaManager.Load(reader);

                // Runs after the dogma load so SelectProperCult sees the restored unlocks. Squads
                // built below use the cult chosen here.
                SelectProperCult();

                int prophetIDRaw = reader.Load<int>(string.Format("{0}prophetID", SavingID), -1);
                if (prophetIDRaw != -1)
                {
                    // An index outside the current person list leaves the prophet unchanged.
                    if (CGC.i.PersonManager != null && CGC.i.PersonManager.Persons.Count > prophetIDRaw)
                    {
                        prophet = CGC.i.PersonManager.Persons[prophetIDRaw];
                        // The neutral cult's prophet is hidden again, as Person.makeProphet hides it.
                        if (this.Cult == Cult.NeutralCult())
                        {
                            prophet.gameObject.SetActive(false);
                        }
                    }

                    // The cult object is restored only when a prophet index was saved, even if the
                    // index itself was out of range.
                    this.Cult.cultObject.SavingID = string.Format("{0} cultobject", SavingID);
                    this.Cult.cultObject.Load(reader);
                }
            }

            // Squads are rebuilt only when a PersonManager exists. The saved list is then replaced
            // outright, and each squad reloads under the same key pattern Save used.
            if (CGC.i.PersonManager != null)
            {
                int countOfSquads = reader.Load<int>(String.Format("{0}squadsCount", SavingID));
                Squads.Clear();
                for (int i = 0; i < countOfSquads; i++)
                {
                    Squad squad = new Squad(this.Cult);
                    squad.SavingID = String.Format("{0}squad{1}", SavingID, i);
                    squad.Load(reader);
                    Squads.Add(squad);

                }
            }
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
        }

        internal void SelectProphet() {
            TryToSelect(prophet);
        }

        /// <summary>
        /// Returns true only above 40 believers: 40 gives false, 41 gives true.
        /// </summary>
        public bool ShouldAttack() {
            return this.Cult.belivers.Count > 40;
        }

        internal void TryToSelect(OnMapObject mapObject) {
            orderGiver.TryToSelect(mapObject);
        }

        public void Deselect()
        {
            orderGiver.DeselectAll();
        }

        internal void DeselectUnitsFromSquad(EPersonType personDescriptorType)
        {
            orderGiver.DeselectUnitsFromSquad(personDescriptorType);
        }

        /// <summary>
        /// Linear search of the controller's player array. A player not found there also yields 0,
        /// the same value as the first slot.
        /// </summary>
        public int playerId
        {
            get
            {
                for (int i = 0; i < CGC.i.PlayersControler.players.Length; i++)
                {
                    if (CGC.i.PlayersControler.players[i] == this)
                        return i;
                }
                return 0;
            }
        }

        public virtual bool CanAlwaysConvertEnemies
        {
            get { return false; }
        }

        public virtual bool HasCursorControl
        {
            get { return false; }
        }

        public virtual bool IsControlledByAi
        {
            get { return false; }
        }


        internal void RegisterOnDominantSelected(Action<OnMapObject> action)
        {
            orderGiver.RegisterOnDominantSelected(action);
        }

        public virtual AI.AiDifficulty AiDifficulty
        {
            get { return null; }
            protected set
            {
            }
        }

        public float AllyCombatUnitsForceSum
        {
            get
            {
                return this.Cult.AllyCombatUnitsForceSum;
            }
        }

        /// <summary>
        /// True only for the Hard and Nightmare difficulty levels reported by AiDifficulty.
        /// </summary>
        public bool ShouldRetreatFromSermon
        {
            get
            {
                return AiDifficulty.difficulty == ComputerPlayer.EDifficulty.Hard ||
                       AiDifficulty.difficulty == ComputerPlayer.EDifficulty.Nightmare;
            }
        }
        /// <summary>
        /// Counts promotions only; the counter is kept in a protected field that subclasses can
        /// read.
        /// </summary>
        internal void HackerPromoted()
        {
            _promotedHackers++;
        }

        /// <summary>
        /// The statistics counters only grow through these methods. Crypto and faith add the given
        /// amount, so a negative amount lowers the total.
        /// </summary>
        public void IncrementUnitsLostCounter() {
            _unitsLostCounter++;
        }

        public void IncrementEnemiesKilledCounter() {
            _enemiesKilledCounter++;
        }

        public void IncrementEnemiesConvertedCounter() {
            _enemiesConvertedCounter++;
        }

        public void IncrementCitizensConvertedCounter() {
            _citizensConvertedCounter++;
        }

        public void IncrementStructuresHackedCounter() {
            _structuresHackedCounter++;
        }

        public void IncrementCryptoCollected(int amount) {
            _cryptoCollected += amount;
        }

        public void IncrementFaithCollected(int amount) {
            _faithCollected += amount;
        }

        /// <summary>
        /// Picks a cult from unlocked dogmas in priority order: lightBringers wins over hands, and
        /// hands over serpents. With none of them unlocked, the scene named "Mission 1" gets
        /// ElionsOrganization and every other scene gets Legion.
        /// </summary>
        protected void DefaultProperCultSelection()
        {
            if (DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.lightBringers))
            {
                Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.LightBringers);
            }
            else
                if (DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.hands))
                {
                    Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.Legion);
                }
                else
                    if (DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.serpents))
                    {
                        Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.Divine_AI);
                    }
                    else
                        if (CGC.i.mapSettings.sceneName != "Mission 1")
                        {
                            Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.Legion);
                        }
                        else
                        {
                            Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.ElionsOrganization);
                        }
        }

        public bool disabledFow;
    }
}
