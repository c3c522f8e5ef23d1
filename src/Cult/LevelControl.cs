/*
 * Populates a level with networked people and tries to give each player a prophet. The
 * generatePeople coroutine first spawns the configured starting crowd of neutral citizens around
 * the scene's control points. Then, for each player, it takes the prophet already placed with the
 * team's HQ or, failing that, spawns one at the HQ stand. Every person is created through
 * SpawnPerson, which instantiates the prefab over the network, flattens it onto the ground,
 * registers it with the person manager and puts it in the neutral cult. The component registers
 * itself on the shared CGC instance in Awake, and other code reaches it through there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cult;
using Cult.AI;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Cult
{
    public class LevelControl : MonoBehaviour
    {

        #region Interface

        /// <summary>
        /// Spawned by name through PhotonNetwork.InstantiateSceneObject, so this name must match a
        /// prefab Photon can load.
        /// </summary>
        public GameObject personPrefab;

        #endregion

        #region Variable

        internal bool levelReady;
        Transform _personObjectsParent;
        List<PatrolWayPoint> _patrolWayPoints = new List<PatrolWayPoint>();
        List<ControlPoint> _controlPoints = new List<ControlPoint>();

        public static int personObjectCount = 0;

        #endregion

        #region Propetries

        /// <summary>
        /// Found lazily: while the cached list is empty, every read searches the whole scene again.
        /// A map without control points therefore pays that search on each access, and
        /// generatePeople spawns no citizens on it.
        /// </summary>
        internal List<ControlPoint> ControlPoints
        {
            get
            {
                if (_controlPoints.Count == 0)
                {
                    _controlPoints = FindObjectsOfType<ControlPoint>().ToList();
                }

                return _controlPoints;
            }
        }

        #endregion

        #region Metode Unity

        void Awake()
        {
            // Registering in Awake, before any Start runs, lets other components reach this
            // instance through CGC.i.LevelControl.
            CGC.i.LevelControl = this;
        }

        void Start() {
            _personObjectsParent = null;
        }

        #endregion

        #region Metode Public

        /// <summary>
        /// Runs as a coroutine, but it only yields while waiting for an HQ prophet initializer.
        /// With none on the map, all the work finishes on the first step. Citizens are always
        /// spawned before prophets are resolved.
        /// </summary>
        public IEnumerator generatePeople()
        {
            for (var i = 0; i < CGC.i.mapSettings.startingNumberOfPeople; i++)
            {
                if (ControlPoints.Count == 0)
                {
                    break;
                }

                // A control point is picked at random. If it already holds wayPointSpawnLimit
                // people, up to 10 more random picks are tried, and the last pick is used even if
                // it is still full. Example: with a limit of 3 and points A (3 spawned) and B (1
                // spawned), each retry has an even chance of landing on B. Ten misses in a row
                // leave the person on A as its fourth.
                var controlPoint = ControlPoints[Random.Range(0, ControlPoints.Count)];
                for (var pickAttempts = 0;
                    controlPoint.spawnedPersons >=
                    GameFlowController.i.GameMechanicsParameters.personStatistics.wayPointSpawnLimit &&
                    pickAttempts < 10; pickAttempts++)
                {
                    controlPoint = ControlPoints[Random.Range(0, ControlPoints.Count)];
                }

                var pObj = SpawnPerson(controlPoint.transform.position);
                controlPoint.spawnedPersons++;
                var po = pObj.GetComponent<PersonObject>();
                // New citizens get an IdiotStrategy and the ModelCitizen type first. Init,
                // SetInfo, InitializeFromDescriptor and CreateOrUpdateModel then run in that
                // order.
                po.person.ActiveStrategy = new IdiotStrategy(po.person);

                po.PersonType = EPersonType.ModelCitizen;
                po.Init();
                po.SetInfo();
                po.InitializeFromDescriptor();
                po.CreateOrUpdateModel();
            }

            for (var i = 0; i < CGC.i.PlayersControler.players.Length; i++)
            {
                var player = CGC.i.PlayersControler.players[i];
                var playersTeam = player.Team;
                
                // A prophet placed with the team's HQ is preferred over spawning a new one.
                if (playersTeam != null && playersTeam.Hq != null && playersTeam.Hq.prophet != null)
                {
                    var hqProphet = playersTeam.Hq.prophet as OnMapObject;
                    // An initializer stands in for the real person until it has built it. The loop
                    // polls every 0.1 s of real time, unaffected by time scale, then switches to
                    // the PersonView the initializer produced.
                    if (hqProphet is PersonObjectInitializer prophetInitializer)
                    {
                        while (!prophetInitializer.alreadyInitialized)
                        {
                            yield return new WaitForSecondsRealtime(0.1f);
                        }

                        hqProphet = prophetInitializer.PersonView;
                    }

                    player.prophet = hqProphet as PersonObject;
                    if (player.prophet != null)
                    {
                        // prophetOf stores the player's index in the players array.
                        player.prophet.prophetOf = i;
                        player.prophet.gameObject.SetActive(true);

                        // makeProphet is skipped when the person already is a prophet, so a
                        // pre-configured prophet is not converted twice.
                        if (player.prophet.IsProphet == false)
                        {
                            player.prophet.person.makeProphet(player.Cult);
                        }
                    }
                }

                // Reached when the team has no HQ prophet, or when the HQ's prophet was not a
                // PersonObject.
                if (CGC.i.PlayersControler.players[i].prophet == null)
                {
                    var prophetObj = default(GameObject);

                    #pragma warning disable 162
                    try
                    {
                        // With no HQ on the team, the HQ whose cult matches the player's is
                        // adopted. If several match, the last one in Hqs wins.
                        if (CGC.i.PlayersControler.players[i].Team.Hq == null)
                        {
                            var hqsOfPlayer = CGC.i.PersonManager.Hqs;
                            foreach (var hq in hqsOfPlayer)
                            {
                                if (hq.Cult == CGC.i.PlayersControler.players[i].Cult)
                                {
                                    CGC.i.PlayersControler.players[i].Team.Hq = hq;
                                }
                            }
                        }
                        
                        // Only the stand's x and z are used. SpawnPerson then adds a random offset
                        // and forces y to 0.
                        prophetObj = SpawnPerson(new Vector3(CGC.i.PlayersControler.players[i].Team.Hq.HqStand.transform.position.x,0,
                                CGC.i.PlayersControler.players[i].Team.Hq.HqStand.transform.position.z));
                    }
                    catch (Exception e)
                    {
                        // Logs the first missing link in the chain team, HQ, HQ stand, then
                        // rethrows so the coroutine stops instead of continuing without a prophet.
                        if(CGC.i.PlayersControler.players[i].Team == null)
                        {
                            Debug.LogError("Blad w LevelControl:generatePeople! TEAM = NULL");
                        }
                        else if(CGC.i.PlayersControler.players[i].Team.Hq == null)
                        {
                            Debug.LogError("Blad w LevelControl:generatePeople! HQ = NULL");
                        }
                        else if(!CGC.i.PlayersControler.players[i].Team.Hq.HqStand)
                        {
                            Debug.LogError("Blad w LevelControl:generatePeople! HQSTAND = NULL");
                        }

                        throw;
                    }
                    #pragma warning restore 162



                    var po =  prophetObj.GetComponent<PersonObject>();
                    po.person.CreatePerson();
                    // The object is named from the player index and cult name, for example
                    // "Prophet 1 of X" for player 1 in a cult named X.
                    prophetObj.name = "Prophet " + i + " of " + CGC.i.PlayersControler.players[i].Cult.cultName;
                    po.prophetOf = i;
                    po.PersonType = EPersonType.Prophet;
                    po.person.makeProphet(CGC.i.PlayersControler.players[i].Cult);

                    // Only the local player's prophet goes into the person manager's specials
                    // list.
                    if (CGC.i.PlayersControler.players[i] == CGC.i.PlayersControler.localPlayer)
                    {
                        CGC.i.PersonManager.specialsList.Add(po);
                    }

                    // Player 0's spawned prophet starts with movement disabled.
                    if (i == 0)
                    {
                        po.MovementCommander.DisableMovement();
                    }

                    CGC.i.PlayersControler.players[i].prophet = po;
                }
            }
        }

        /// <summary>
        /// Returns null without spawning while GameFlowController.duringGameExit is set.
        /// </summary>
        public GameObject SpawnPerson(Vector3 position, bool spawnWithoutOffset = false, bool deactivateCultAIPath = false)
        {
            GameObject pObj = null;
            if (GameFlowController.duringGameExit)
            {
                return null;
            }

            var randomOffset = Vector3.zero;
            if (spawnWithoutOffset == false)
            {
                // Unless spawnWithoutOffset is set, the position is jittered by a random point
                // inside a 3-unit sphere. The y part of the offset is dropped right after
                // instantiation, so people actually scatter up to 3 units horizontally.
                randomOffset = Random.insideUnitSphere * 3;
            }

            pObj = PhotonNetwork.InstantiateSceneObject(personPrefab.name, position + randomOffset, Quaternion.identity);

            var personObject = pObj.GetComponent<PersonObject>();
            // Height is forced to 0, so every person stands on the ground plane whatever the spawn
            // position or offset.
            pObj.transform.position = new Vector3(pObj.transform.position.x, 0, pObj.transform.position.z);
            pObj.transform.SetParent(_personObjectsParent);
            CGC.i.PersonManager.AddPerson(personObject);
            // Each new person starts in the neutral cult with faith filled to its maximum.
            // Prophets are converted later through makeProphet.
            personObject.JoinCult(Cult.NeutralCult());
            personObject.person.CreatePerson();
            personObject.Cult.RefreshBelieversTypes();
            personObject.ContainingFaith = personObject.MaxContainingFaith;
            // When story time is paused, the new person starts with movement disabled.
            if (CGC.i.StoryControler.timePaused)
            {
                personObject.MovementCommander.DisableMovement();
            }

            return pObj;
        }

        #endregion
    }
}
