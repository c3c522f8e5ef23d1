/*
 * Keeps the mission maps, taken from this object's direct children in hierarchy order, and
 * switches which one is active. It registers itself on CGC.i, survives scene loads, and in Start
 * reopens a mission left in progress. Index 0 is treated as the tutorial: name lookup and
 * MissionBefore start at 1, while MissionNext and selection cover every entry. Lookups refill the
 * list if it is empty or its first entry has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class MissionsControler : MonoBehaviour
    {
        private List<MapSettings> _maps = new List<MapSettings>();

        private void Awake()
        {
            CGC.i.missionsControler = this;
            CGC.DontDestroyOnLoadRecorded(gameObject);

            FillMaps();
        }

        private void Start()
        {
            if (CGC.i.userProgress.lastMissionProgress != null && CGC.i.userProgress.lastMissionProgress.missionLeftInProgress)
            {
                ActivateLastPlayedMission();
            }
        }

        private void FillMaps()
        {
            _maps.Clear();

            foreach (Transform child in transform)
            {
                // A child without MapSettings adds a null entry, which SelectMission and
                // FindSkirmishMission skip.
                _maps.Add(child.GetComponent<MapSettings>());
            }
        }

        private void ActivateLastPlayedMission()
        {
            string sceneName = CGC.i.userProgress.lastMissionProgress.lastPlayedMissionName;
            foreach (MapSettings map in _maps)
            {
                // Matches the map's GameObject name, not its sceneName, against the saved mission
                // name; every other map is deactivated.
                if (map.name == sceneName)
                {
                    map.gameObject.SetActive(true);
                }
                else
                {
                    map.gameObject.SetActive(false);
                }
            }
        }

        internal MapSettings GetMissionByName(string sceneName)
        {
            if (_maps.Count == 0 || _maps[0] == null)
            {
                FillMaps();
            }

            for (int i = 1; i < _maps.Count; i++) //start from 1 to skip tutorial
            {
                if (_maps[i].sceneName == sceneName)
                {
                    return _maps[i];
                }
            }

            return null;
        }

        internal MapSettings MissionBefore(string sceneName)
        {
            if (_maps.Count == 0 || _maps[0] == null)
            {
                FillMaps();
            }

            for (int i = 1; i < _maps.Count; i++) //start from 1 to skip tutorial
            {
                // Example for maps [tutorial, A, B]: MissionBefore("A") returns the tutorial,
                // MissionBefore("B") returns A, and the tutorial's own name gives null.
                if (_maps[i].sceneName == sceneName)
                {
                    return _maps[i - 1];
                }
            }

            return null;
        }

        internal MapSettings MissionNext(string sceneName)
        {
            if (_maps.Count == 0 || _maps[0] == null)
            {
                FillMaps();
            }

            // Stops one short of the end, so the last map has no next: MissionNext("B") gives null
            // for [tutorial, A, B].
            for (int i = 0; i < _maps.Count - 1; i++)
            {
                if (_maps[i].sceneName == sceneName)
                {
                    return _maps[i + 1];
                }
            }

            return null;
        }

        public void SelectMission(string selectedSceneName)
        {
            // Spaces are removed from both sides before comparing, so "Dark Forest" matches a
            // sceneName of "DarkForest"; saveSceneName is compared with the unmodified input.
            var selectedMapName = selectedSceneName.Replace(" ", string.Empty);

            for (int i = 0; i < _maps.Count; i++)
            {
                var map = _maps[i];
                if (map)
                {
                    if ((map.sceneName.Replace(" ", string.Empty) == selectedMapName) || map.saveSceneName.Equals(selectedSceneName))
                    {
                        map.gameObject.SetActive(true);
                        // Every match is activated, and the last one becomes CGC.i.mapSettings.
                        CGC.i.mapSettings = _maps[i];
                    }
                    else
                    {
                        map.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void SelectSkirmishMission(int skirmishId)
        {
            MapSettings skirmishMission = FindSkirmishMission(skirmishId);
            if (skirmishMission == null)
            {
                return;
            }
            SelectMission(skirmishMission.sceneName);
        }

        public MapSettings FindSkirmishMission(int skirmishId)
        {
            MapSettings skirmishMission = null;
            for (int i = 0; i < _maps.Count; i++)
            {
                // A later map with the same ID replaces an earlier one, so the last match is
                // returned.
                if (_maps[i] != null && _maps[i].mapSkirmishID == skirmishId)
                {
                    skirmishMission = _maps[i];
                }
            }

            if(skirmishMission == null)
            {
                // An unknown ID is logged as an error and null returned, which makes
                // SelectSkirmishMission do nothing.
                Debug.LogError(string.Format("there is no skirmish mission with ID {0}", skirmishId));
            }

            return skirmishMission;
        }
    }
}
