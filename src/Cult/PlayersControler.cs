/*
 * Keeps the match's player slots, teams, cults and computer players, registers itself on CGC in
 * Awake and survives scene loads. Slot 0 is the neutral player, and slots 1 and 2 are the two
 * sides. ConnectPlayer grows the array to fit a slot, picks a team and mirrors the join to other
 * clients by a buffered Photon RPC. After a level loads, every client broadcasts CmdLevelLoaded,
 * and the master client raises OnAllPlayersLoaded when the count reaches 3. BuildRelationMatrix
 * precomputes relation flags between players and object types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Cult;
using Cult.AI;
using UnityEngine.SceneManagement;

namespace Cult
{
	public class PlayersControler : Photon.PunBehaviour, ISavable
	{
		//--------
		//Save/load
		public UnityAction OnAllPlayersLoaded;
		public Player localPlayer;

		public Player Player1 => players[1];
		public Player Player2 => players[2];

		/// <summary>
		/// Returns Player2 only for Player1. Any other argument, including Player2, the neutral
		/// player or null, yields Player1.
		/// </summary>
		internal Player GetOppositePlayer(Player player)
		{
			if (player == players[1])
			{
				return players[2];
			}

			return players[1];
		}

		public Player Neutral => players[0];
		public int numberOfPlayers = 4;
		public int numberOfcomputerPlayers = 1;

		public Player[] players;
		private int _localPlayerNumber = -1;
		private int _isLocalGame = -1;
		public bool isAllAI = false;

		public Team[] teams;

		internal List<Team> allTeams = new List<Team>();


		public string SavingID
		{
			get;
			set;
		}

		public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (stream.isWriting == true)
			{
			}
		}
		public List<string> PrimitiveFields { get; }

		public void Save(ES3File writer)
		{
			SaveGameManager.Instance.SavePrimitiveData(writer, this);

			// Each player's ID is its slot index, for example Player1 for slot 1, and Load sets
			// the same IDs, so data saved from slot i loads into whichever player holds slot i.
			for (var i = 0; i < players.Length; i++)
			{
				players[i].SavingID = $"Player{i}";
				players[i].Save(writer);
			}
		}

		public void Load(ES3File reader)
		{
			SaveGameManager.Instance.LoadPrimitiveData(reader, this);

			for (var i = 0; i < players.Length; i++)
			{
				players[i].SavingID = $"Player{i}";
				players[i].Load(reader);
				players[i].Cult.RefreshBelieversTypes();
			}
		}

		/// <summary>
		/// Links the HQ both ways to the first team whose color matches and gives it to every
		/// player on that team; if no color matches, nothing changes.
		/// </summary>
		internal void RegisterHq(HQ hq)
		{
			for (int i = 0; i < teams.Length; i++)
			{
				if (teams[i].teamColor == hq.teamColor)
				{
					teams[i].Hq = hq;
					hq.team = teams[i];
					foreach (Player player in teams[i].players)
					{
						player.Team.Hq = hq;
					}
					return;
				}
			}
		}

		internal void RegisterTeam(Team team)
		{
			allTeams.Add(team);
			// teamId is the team's position in the inspector teams array. A team missing from that
			// array still joins allTeams but keeps its teamId.
			for (int i = 0; i < teams.Length; i++)
			{
				if (teams[i] == team)
				{
					team.teamId = i;
					return;
				}
			}
		}

		//--------

		public enum TeamColor
		{
			White, Red, Blue
		}

		public CultObject[] cults;

		public bool isHosting = false;

		internal CultObject.CultRelation[,,,] onMapObjectsRelationMatrix;

		internal CultObject.CultRelation[,] cultObjectsRelationMatrix;

		public bool[] arePlayersReady;

		private Coroutine _cor;

		bool _init;

		internal List<CultObject> cultObjects = new List<CultObject>();

		private List<ComputerPlayer> _computerPlayers = new List<ComputerPlayer>();

		internal int moneyIncomeSecondMinusFirstPlayerInInterval;
		internal int faithIncomeSecondMinusFirstPlayerInInterval;

		private void Awake()
		{
			CGC.i.PlayersControler = this;
			CGC.DontDestroyOnLoadRecorded(gameObject);
			// A new array holds only nulls, so this filter leaves an empty array, and
			// ConnectPlayer grows it to fit each slot it fills.
			players = new Player[this.numberOfPlayers + this.numberOfcomputerPlayers + 1];
			//delete empty players
			players = players.Where(x => x != null).ToArray();
		}

		internal void DestroyPlayers()
		{
			for (int i = 0; i < players.Length; i++)
			{
				if (players[i] != null)
				{
					if (players[i].gameObject != null)
						Destroy(players[i].gameObject);
				}
			}
		}

		public Cult getCultByID(Cult.AvailableCults cultType)
		{
			for (int i = 0; i < cults.Length; i++)
			{
				if (cults[i].cultType == cultType)
				{
					return cults[i].cult;
				}
			}
			return null;
		}

		public void RegisterCultObject(CultObject cultObject)
		{
			cultObjects.Add(cultObject);
		}

		/// <summary>
		/// A neutral cult is never affected. Otherwise this is true if any player with a different
		/// cult has unlocked Absolution, so players sharing this cult are not counted.
		/// </summary>
		public bool IsAffectedByAbsolution(Cult selectedCult)
		{
			if (selectedCult.IsNeutral) return false;

			foreach (var i in players)
			{
				Cult cult = i.Cult;

				if (cult != selectedCult)
				{
					if (i.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.Absolution) == true)
					{
						return true;
					}
				}
			}

			return false;
		}

		public void ApplyAbsolutionForOthers(Player selectedPlayer)
		{
			// Starts the Absolution modifier on every believer of each non-neutral cult, skipping
			// only selectedPlayer's own entry.
			foreach (var i in players)
			{
				if (i != selectedPlayer)
				{
					if (!i.Cult.IsNeutral)
					{
						List<PersonObject> believers = i.Cult.belivers;

						foreach (var person in believers)
						{
							person.StartModifier(ModifierDescriptor.EModifierType.Absolution);
						}
					}
				}
			}
		}

		public void RegisterComputerPlayer(ComputerPlayer computerPlayer)
		{
			_computerPlayers.Add(computerPlayer);
		}

		public void EnableAI()
		{
			foreach (var player in _computerPlayers)
			{
				player.EnableAI();
			}
		}

		public void RemoveFromAllObservations(OnMapObject onMapObject)
		{
			foreach (var player in _computerPlayers)
			{
				player.RemoveFromAllObservations(onMapObject);
			}
		}

		private void Start()
		{
		}

		/// <summary>
		/// Fills [owner, viewer] with the viewer's relation to the owner's cult, and [owner,
		/// viewer, ownedIndex, viewedIndex] per object type, with building types first and person
		/// types after them. For example, 3 building types and 2 person types give 5 rows and
		/// columns, and index 4 is person type 1. Each descriptor's relationMatrixIndex is set to
		/// its index.
		/// </summary>
		internal void BuildRelationMatrix()
		{
			PrefabsManager prefabsManager = GameFlowController.i.PrefabsManager;
			OnMapObjectDescriptors orDescriptor = prefabsManager.onMapObjectDescriptors;
			IReadOnlyList<BuildingTypeDescriptor> buildingTypes = orDescriptor.buildingDescriptors.ListOfDescriptors;
			IReadOnlyList<PersonTypeDescriptor> personTypes = orDescriptor.personDescriptors.ListOfDescriptors;

			int colsAndRows = buildingTypes.Count + personTypes.Count;

			onMapObjectsRelationMatrix = new CultObject.CultRelation[players.Length, players.Length, colsAndRows, colsAndRows];
			cultObjectsRelationMatrix = new CultObject.CultRelation[players.Length, players.Length];

			for (int owner = 0; owner < players.Length; owner++)
			{
				Cult ownerCult = players[owner].Cult;

				for (int viewer = 0; viewer < players.Length; viewer++)
				{
					Cult viewerCult = players[viewer].Cult;

					CultObject.CultRelation viewerRelationToOwner;
					// Checked in order: the same cult object gives SAME and ALLY, the same team
					// gives ALLY, a neutral viewer gives HOSTILE and NEUTRAL, and everything else
					// gives ENEMY and HOSTILE.
					if (ownerCult.cultObject == viewerCult.cultObject)
					{
						viewerRelationToOwner = CultObject.CultRelation.SAME | CultObject.CultRelation.ALLY;
					}
					else if (ownerCult.player.Team == viewerCult.player.Team)
					{
						viewerRelationToOwner = CultObject.CultRelation.ALLY;
					}
					else if (viewerCult == Cult.NeutralCult())
					{
						viewerRelationToOwner = CultObject.CultRelation.HOSTILE | CultObject.CultRelation.NEUTRAL;
					}
					else
					{
						viewerRelationToOwner = CultObject.CultRelation.ENEMY | CultObject.CultRelation.HOSTILE;
					}
					cultObjectsRelationMatrix[owner, viewer] = viewerRelationToOwner;

					for (int ownedIndex = 0; ownedIndex < colsAndRows; ownedIndex++)
					{
						for (int viewedIndex = 0; viewedIndex < colsAndRows; viewedIndex++)
						{
							if (ownedIndex < buildingTypes.Count)
							{
								buildingTypes[ownedIndex].relationMatrixIndex = ownedIndex;
								// Usable buildings of the neutral cult are NEUTRAL and USABLE for
								// every viewer and every viewed type, which overrides the cult
								// relation.
								if (buildingTypes[ownedIndex].Usable && ownerCult == Cult.NeutralCult())
								{
									onMapObjectsRelationMatrix[owner, viewer, ownedIndex, viewedIndex] = CultObject.CultRelation.NEUTRAL | CultObject.CultRelation.USABLE;
								}
								else
								{
									onMapObjectsRelationMatrix[owner, viewer, ownedIndex, viewedIndex] = viewerRelationToOwner;
								}
							}
							else
							{
								int personIndex = ownedIndex - buildingTypes.Count;
								personTypes[personIndex].relationMatrixIndex = ownedIndex;
								if (viewedIndex < buildingTypes.Count)
								{
									onMapObjectsRelationMatrix[owner, viewer, ownedIndex, viewedIndex] = viewerRelationToOwner;
								}
								else
								{
									int viewedPersonIndex = viewedIndex - buildingTypes.Count;
									EPersonType viewedPersonType = personTypes[viewedPersonIndex].type;
									bool viewedPersonPeaceful = IsPeaceful(viewedPersonType);
									// NEUTRAL is set only in the neutral-viewer case, so owned
									// people are marked NONVIOLENT toward peaceful viewed people
									// only for that viewer.
									if (viewedPersonPeaceful == true && (viewerRelationToOwner & CultObject.CultRelation.NEUTRAL) != 0)
									{
										//neutral people are nonviolent to enemies but still neutral
										onMapObjectsRelationMatrix[owner, viewer, ownedIndex, viewedIndex] = CultObject.CultRelation.NEUTRAL | CultObject.CultRelation.NONVIOLENT;
									}
									else
									{
										onMapObjectsRelationMatrix[owner, viewer, ownedIndex, viewedIndex] = viewerRelationToOwner;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Every person type except the five listed counts as peaceful, including any type added
		/// later.
		/// </summary>
		private bool IsPeaceful(EPersonType personType)
		{
			return personType != EPersonType.Security &&
					personType != EPersonType.Dealer &&
					personType != EPersonType.Heretic &&
					personType != EPersonType.CorporationCEO &&
					personType != EPersonType.PoliceGuard;
		}

		public void RequestConnectPlayer(int id)
		{
			// Sends the player and its team as Photon view IDs, so other clients can find the same
			// objects.
			Player player = PhotonView.Find(id).GetComponent<Player>();

			photonView.RPC("RpcConnectPlayer", PhotonTargets.Others, id, player.slot, player.Team.NetId);
		}

		[PunRPC]
		void RpcConnectPlayer(int id, int slot, int teamId)
		{
			Player player = PhotonView.Find(id).GetComponent<Player>();
			DontDestroyOnLoad(player);

			if (player is NetworkPlayer && ((NetworkPlayer)player).photonPlayer == PhotonNetwork.player)
			{
				this.localPlayer = player;
			}

			//Masterclient: Add connected Player
			if (!this.players.Contains(player))
				ConnectPlayer(player, slot, PhotonView.Find(teamId).GetComponent<Team>());

			// A non-master client whose array has reached three slots asks the master client to
			// load the level.
			if (!PhotonNetwork.isMasterClient && this.players.Length == 3)
			{
				photonView.RPC("CmdClientIsReadyToLoadLevel", PhotonTargets.MasterClient);
			}
		}

		public Player LocalPlayerOponent
		{
			get
			{
				return GetOppositePlayer(this.localPlayer);
			}
		}

		private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
		{
			// Unsubscribes first, so only one load triggers the broadcast. PhotonTargets.All
			// includes this client, so each client counts its own load too.
			SceneManager.sceneLoaded -= OnLevelFinishedLoading;
			Debug.Log(string.Format("Level Loaded, name: {0}, mode: {1}", scene.name, mode));

			photonView.RPC("CmdLevelLoaded", PhotonTargets.All);
		}

		int _playersWithLoadedLevel = 0;
		[PunRPC]
		void CmdLevelLoaded()
		{
			this._playersWithLoadedLevel++;
			if (PhotonNetwork.isMasterClient)
			{
				Debug.Log(String.Format("CountOfPlayers: {0}, PlayersWithLoadedLevel{1}", PhotonNetwork.countOfPlayers, this._playersWithLoadedLevel));
			}

			// The == check fires the event once, on exactly the third load report, and only on the
			// master client.
			if (PhotonNetwork.isMasterClient && this._playersWithLoadedLevel == 3)
			{
				//continue where it stopped
				AllPlayersLoaded();
			}
		}

		private void AllPlayersLoaded()
		{
			if (OnAllPlayersLoaded != null)
			{
				OnAllPlayersLoaded.Invoke();
			}
		}

		public void ConnectPlayer(Player player, int slot = -1, Team team = null)
		{

			// Grows the array to slot + 1 and copies the old entries; for example, length 2 and
			// slot 2 give a length-3 array with entries 0 and 1 kept.
			if (players.Length <= slot)
			{
				Player[] playersBuffer = new Player[slot + 1];
				for (int i = 0; i <= players.Length - 1; i++)
				{
					playersBuffer[i] = players[i];
				}

				players = playersBuffer;
			}

			// A network player with no slot goes to slot 1, on the last Red team found.
			if (slot == -1 && player is NetworkPlayer)
			{
				slot = 1;
				Team[] teams = FindObjectsOfType<Team>();
				foreach (var t in teams)
				{
					if (t.teamColor == TeamColor.Red) team = t;
				}
			}

			// An occupied slot is left as is, but the RPC below is still sent.
			if (players[slot] == null)
			{
				player.slot = slot;
				player.Team = team;
				players[slot] = player;

				if (player.Team == null)
				{
					// Picks the team with the fewest players among teams[1] onward by checking
					// counts 0 to 3, and j = 10 ends the outer loop. For example, counts of 1 and
					// 0 choose teams[2] on the j = 0 pass. If every team has 4 or more players,
					// Team stays null.
					for (int j = 0; j < 4; j++)
					{
						for (int i = 1; i < CGC.i.PlayersControler.teams.Length; i++)
						{
							if (CGC.i.PlayersControler.teams[i].players.Count == j)
							{
								player.Team = CGC.i.PlayersControler.teams[i];
								j = 10;
								break;
							}
						}
					}
				}

				// playerIndex is the player's slot, and indexInTeam is its position in the team's
				// list.
				player.playerIndex = this.players.ToList().IndexOf(player);
				player.Team.players.Add(player);
				player.indexInTeam = player.Team.players.IndexOf(player);
			}

			//Masterclient call client to add player too!
			photonView.RPC("RpcConnectPlayer", PhotonTargets.OthersBuffered, player.NetId, slot, player.Team.NetId);

			//Initilize When all players are there
			if (players.Length == 3 && !players.Contains(null))
			{
				bool initRand = true;
				for (int i = 0; i < players.Length; i++)
				{
					if (players[i] == null)
					{
						initRand = false;
					}
				}
				if (players.Length == 3 && initRand)
				{
					initRand = false;
				}

				if (players.Length == 3 && initRand)
				{
					BuildRelationMatrix();
				}
			}
		}

		public int LocalPlayerNumber
		{
			get
			{
				// A found index is cached, while a miss returns -1 and searches again on the next
				// call.
				if (_localPlayerNumber == -1)
				{
					for (int i = 0; i < this.players.Length; i++)
					{
						if (this.players[i] == this.localPlayer)
						{
							_localPlayerNumber = i;
							break;
						}
					}
				}

				return _localPlayerNumber;
			}
		}

		internal bool PlayersAreReady
		{
			get
			{
				// In Photon games this is always true. Otherwise every UNet server connection must
				// exist and be ready, and each connection's first NetworkPlayer is pinged and must
				// report ready.
				if (GameFlowController.i.GameMechanicsParameters.gameMechanics.photonNetwork == true)
				{
					return true;
				}
				foreach (NetworkConnection conn in NetworkServer.connections)
				{
					if (conn == null)
					{
						return false;
					}
					else if (conn.isReady == false)
					{
						return false;
					}
					else
					{
						if (conn.playerControllers.Count > 0)
						{
							NetworkPlayer player = conn.playerControllers[0].gameObject.GetComponent<NetworkPlayer>();
							if (player != null)
							{
								player.CheckIfClientIsResponding();
								if (player.ready == false)
								{
									return false;
								}
							}
						}

					}
				}

				return true;
			}
		}

		/// <summary>
		/// Fills the first player lacking a prophet from its team's HQ and returns false, so true
		/// comes only from a pass where every player already had one. The cast yields null if the
		/// HQ prophet is not a PersonObject.
		/// </summary>
		internal bool FindAllProphets()
		{
			for (int i = 0; i < players.Length; i++)
			{
				if (players[i].prophet == null)
				{
					CGC.i.PlayersControler.players[i].prophet = CGC.i.PlayersControler.players[i].Team.Hq.prophet as PersonObject;

					return false;
				}
			}

			return true;
		}

		internal bool IsLocalGame
		{
			get
			{
				// Computed once: false if any slot holds a NetworkPlayer other than localPlayer,
				// and true otherwise.
				if (_isLocalGame == -1)
				{
					_isLocalGame = 1;
					for (int i = 0; i < players.Length; i++)
					{
						if (players[i] is NetworkPlayer && players[i] != CGC.i.PlayersControler.localPlayer)
						{
							_isLocalGame = 0;
							break;
						}
					}
				}
				return _isLocalGame == 1;
			}
		}

		public void InitializeResources()
		{
			foreach (var player in CGC.i.PlayersControler.players)
			{
				Cult cult = player.Cult;
				if(cult.IsNeutral) continue;
				
				cult.RecalculateMaxMoney();

				int startingCrypto;
				int startingFaith;
				
				bool isSkirmish = CGC.i.mapSettings.isSkirmish;

				// Only AI players in a skirmish take their starting crypto and faith from their
				// difficulty; everyone else uses the map's starting amounts.
				if (isSkirmish && player.IsControlledByAi)
				{
					var difficulty = player.AiDifficulty;
					startingCrypto = difficulty.StartingCrypto;
					startingFaith = difficulty.StartingFaith;
				}
				else
				{
					startingCrypto = CGC.i.mapSettings.startingMoneyAmount;
					startingFaith = CGC.i.mapSettings.startingFaithAmount;
				}

				cult.InitializeMoneyValue(startingCrypto, isSkirmish);
				cult.InitializeFaithValue(startingFaith, isSkirmish);
			}

		}

		public Placement.Owner SwitchOwnersIfNecesery(Placement.Owner actualOwner)
		{
			var skirmishSettingController = GameFlowController.i.skirmishSettingController;
			// Swaps localPlayer and enemyPlayer when the skirmish controller asks for it. Other
			// owners, or a missing controller, leave the value unchanged.
			if (skirmishSettingController != null && skirmishSettingController.ShouldSwitchSides)
			{
				if (actualOwner == Placement.Owner.localPlayer) return Placement.Owner.enemyPlayer;
				if (actualOwner == Placement.Owner.enemyPlayer) return Placement.Owner.localPlayer;
			}

			return actualOwner;
		}
	}
}
