/*
 * Moves an existing HQ onto this placement's position for the current scene. Start polls in
 * unscaled real time until there are at least two HQs and one of them belongs to a non-neutral
 * cult. It then finds the OnWhichLevels entry whose levelName matches the scene, passes its owner
 * through SwitchOwnersIfNecesery and picks the matching HQ. The chosen HQ is moved, optionally
 * rotated and reinitialized, and worksFinished is set whether or not anything moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class HQPlacement : Placement
    {
        public List<OnWhichLevels> OnWhichLevel;
        public bool overrideRotation;

        public Vector3 ownRotation;

        IEnumerator Start()
        {
            List<HQ> hqsFound = CGC.i.PersonManager.Hqs;
            while (hqsFound.Count < 2)
            {
                yield return new WaitForSecondsRealtime(1f);
            }
            while (!hqsFound.Exists(x => x.Cult != global::Cult.Cult.NeutralCult()))
            {
                yield return new WaitForSecondsRealtime(1f);
            }
            HQ whatToMove = null;
            if (OnWhichLevel.Count > 0)
            {
                // Only the first entry matching the scene is used; with no match or an empty list,
                // nothing moves.
                if (OnWhichLevel.Find(x => x.levelName == CGC.i.mapSettings.sceneName) != null)
                {
                    var owner = OnWhichLevel.Find(x => x.levelName == CGC.i.mapSettings.sceneName).owner;
                    switch (CGC.i.PlayersControler.SwitchOwnersIfNecesery(owner))
                    {
                        // The local player maps to players[1], the enemy to players[2], and
                        // neutral to the HQ whose team color is white.
                        case Owner.localPlayer:
                            whatToMove = hqsFound.Find(x => x.Cult == CGC.i.PlayersControler.players[1].Cult);
                            whatToMove.transform.position = transform.position;
                            break;
                        case Owner.neutralPlayer:
                            whatToMove = hqsFound.Find(x => x.teamColor == PlayersControler.TeamColor.White);
                            whatToMove.transform.position = transform.position;
                            break;
                        case Owner.enemyPlayer:
                            whatToMove = hqsFound.Find(x => x.Cult == CGC.i.PlayersControler.players[2].Cult);
                            whatToMove.transform.position = transform.position;
                            break;
                    }
                }
            }

            if (whatToMove != null && overrideRotation)
            {
                // ownRotation is read as Euler angles in degrees.
                whatToMove.transform.rotation = Quaternion.Euler(ownRotation);
            }
            if (whatToMove != null)
            {
                whatToMove.InitializationAfterReplace();
            }
            worksFinished = true;
        }

        protected override void AddToOnMapObjectsList()
        {
        }
    }

    /// <summary>
    /// Per-level settings keyed by scene name. Only owner and levelName are read in this file, and
    /// the constructor sets those two plus forceLockSelectability.
    /// </summary>
    [System.Serializable]
    public class OnWhichLevels
    {
        public Placement.Owner owner = Placement.Owner.localPlayer;
        public string levelName;
        public bool hasAnotherType;
        public EPersonType overridingType;
        public bool canResurrect;
        public bool nonPauseableUnit;
        public bool dontSpawnImmediately;
        public bool dontDestroyAfterSpawn;
        public bool forceLockSelectability;
        public bool shouldAppearOnLeftPanel;
        public bool overrideStrategy;
        public bool openableGate;
        public bool gateClosedOnStart;
        public Strategy.PossibleStrategies strategy = Strategy.PossibleStrategies.PatrolStrategy;

        public OnWhichLevels(Placement.Owner owner, string levelName, bool lockSelectability = false)
        {
            this.levelName = levelName;
            this.owner = owner;
            forceLockSelectability = lockSelectability;
        }
    }
}
