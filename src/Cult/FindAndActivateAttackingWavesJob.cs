/*
 * Switches on random attacking waves in one sector scene. It looks up the scene named after
 * OnWhichSectorToLook, finds the root object named RandomWavesSpawner and sets its
 * RandomAttackingWavesSpawner active, logging an error if either one is missing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    public class FindAndActivateAttackingWavesJob : Job
    {
        /// <summary>
        /// Member names must match scene names, because ToString of the value is used as the scene
        /// name. Unity saves enum fields as integers, so inserting a member before others shifts
        /// what existing inspector settings point to.
        /// </summary>
        public enum Sector
        {
            Sector1,
            Sector2A,
            Sector2B,
            Sector3A,
            Sector3B,
            Sector3C,
            Sector4,
            Sector5,
            Sector7A,
            Sector7A_PAX,
            Sector7B,
            Sector8
        }

        public Sector OnWhichSectorToLook;

        public override void activate()
        {
            base.activate();
            GameObject waveObject = null;
            RandomAttackingWavesSpawner waveSpawner = null;
            Scene sectorScene = SceneManager.GetSceneByName(OnWhichSectorToLook.ToString());
            // An invalid or unloaded scene gives an empty list, which ends in the error log. Only
            // root objects are searched, and when several match, the last one wins.
            List<GameObject> allRootsObjects = sectorScene.IsValid() && sectorScene.isLoaded ? sectorScene.GetRootGameObjects().ToList() : new List<GameObject>();
            foreach (GameObject gameObject in allRootsObjects)
            {
                if (gameObject != null)
                {
                    if (gameObject.name == "RandomWavesSpawner")
                    {
                        waveObject = gameObject;
                    }

                }

            }
            if (waveObject != null)
            {
                waveSpawner = waveObject.GetComponent<RandomAttackingWavesSpawner>();
            }
            if (waveSpawner != null)
            {
                waveSpawner.isActive = true;
            }
            else
            {
                Debug.LogError("attacking waves object not found");
            }
        }

    }
}
