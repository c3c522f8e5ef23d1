/*
 * Waits for personsReady, which LevelInitializer sets after its reference swap, then finds the
 * first person by PersonType or by a name containing whatName. If a person is found and
 * OnWhichLevel names the current scene, the person is moved and teleported to this marker's pose.
 * Its movement is stopped and forceLockSelectability is applied. worksFinished is set whether or
 * not anyone moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cult
{
    public class StoryPersonPlacement : Placement
    {
        public OnWhichLevels OnWhichLevel;
        public bool searchByType;
        public EPersonType whatType;
        public bool searchByName;
        public string whatName;

        private PersonObject _found;
        private bool _teleportationDone;

        private IEnumerator Start()
        {
            // Assumes CGC.i and its NetworkSceneLauncher already exist when Start begins.
            while (!CGC.i.NetworkSceneLauncher.personsReady)
            {
                yield return new WaitForSecondsRealtime(1.0f);                
            }
            
            if (!searchByName && !searchByType)
            {
                worksFinished = true;
                yield break;
            }

            // searchByType wins when both flags are set; with neither flag, the marker finishes at
            // once.
            if (searchByType)
            {
                _found = CGC.i.PersonManager.Persons.Find(x => x.PersonType == whatType);
            }
            else if (searchByName)
            {
                _found = CGC.i.PersonManager.Persons.Find(x => x.gameObject.name.Contains(whatName));
            }

            Strategy previousStrategy = null;

            if (_found != null && OnWhichLevel.levelName == CGC.i.mapSettings.sceneName)
            {
                previousStrategy = _found.person.ActiveStrategy;
                OverrideTransform(_found);
                _found.Cult.player.CheatTeleportToLocation(this.transform.position, _found);
                _found.MovementCommander.Stop();
                _found.forceLockedSelection = OnWhichLevel.forceLockSelectability;
                _teleportationDone = true;
            }
            worksFinished = true;

            // A StandStrategy held before the move is put back after one real-time second; other
            // strategies stay as the calls above left them.
            if(_teleportationDone && previousStrategy.StrategyType == Strategy.PossibleStrategies.StandStrategy)
            {
                yield return new WaitForSecondsRealtime(1.0f);
                _found.person.ActiveStrategy = previousStrategy;
            }
        }

        private void OverrideTransform(PersonObject found)
        {
            found.transform.position = this.transform.position;
            found.transform.rotation = this.transform.rotation;
        }
    }
}
