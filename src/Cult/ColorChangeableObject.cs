/*
 * Scenery that takes on a cult's team color. On Awake it raycasts down from above itself to find
 * the BoundPoint underneath and registers with it. ChangeColor, given a cult, swaps the renderer's
 * matching materials for that team's material, can spawn a pooled conquest particle, and sets
 * colorInterpolation. ChangeToOwnColor is a separate path that only sets tint and glow colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class ColorChangeableObject : MonoBehaviour
    {
        public Material NeutralMaterial;
        public Material RedMaterial;
        public Material BlueMaterial;
        public bool shouldSpawnParticle;

        /// <summary>
        /// The BoundPoint under this object, or null when the downward ray hits nothing on the
        /// masked layers or the hit has no BoundPoint.
        /// </summary>
        private BoundPoint bp;

        public Material[] ChangeableMaterials;
        /// <summary>
        /// Working copy of ChangeableMaterials; ChangeColor overwrites matched entries with the
        /// team material, so later calls match against that material's render queue.
        /// </summary>
        List<Material> matList = new List<Material>();

        const float TERRAIN_CONQUERED_PARTICLE_DESPAWN_TIME = 2;

        void Awake()
        {
            // Starts 30 units above the object and reaches 70 below it; RaycastAll does not sort
            // hits, so hits[0] need not be the closest one.
            var hits = Physics.RaycastAll(transform.position + new Vector3(0.0f, 30.0f, 0.0f), new Vector3(0.0f, -1.0f, 0.0f), 100.0f, 4096);
            if (hits.Length > 0)
                bp = hits[0].collider.gameObject.GetComponent<BoundPoint>();

            if (bp != null)
            {
                bp.colorChangebleObjects.Add(this);
            }
        }

        void Start()
        {
            foreach (var mat in ChangeableMaterials)
            {
                matList.Add(mat);
            }
        }
        public bool colorInterpolation = false;

        public void ChangeToOwnColor(Color final)
        {
            if (GetComponent<Renderer>() != null)
            {
                for (int i = 0; i < GetComponent<Renderer>().materials.Length; i++)
                {
                    // Alpha is forced to 1 whatever final's alpha is; going through
                    // renderer.materials edits this renderer's own material instances, not the
                    // shared assets.
                    GetComponent<Renderer>().materials[i].SetColor("_TintColor", new Color(final.r, final.g, final.b, 1f));
                    GetComponent<Renderer>().materials[i].SetColor("_MKGlowTexColor", new Color(final.r, final.g, final.b, 1f));
                    GetComponent<Renderer>().materials[i].SetColor("_MKGlowTexColor2", new Color(final.r, final.g, final.b, 1f));
                }
            }
        }

        public void ChangeColor(Cult cult)
        {
            Material chosenMaterial;
            switch (cult.player.PlayerColor)
            {
                case PlayersControler.TeamColor.Blue:
                    chosenMaterial = BlueMaterial;
                    break;
                case PlayersControler.TeamColor.Red:
                    chosenMaterial = RedMaterial;
                    break;
                case PlayersControler.TeamColor.White:
                    chosenMaterial = NeutralMaterial;
                    break;
                default:
                    Debug.LogError("There is no such a color!");
                    chosenMaterial = NeutralMaterial;
                    break;
            }
            // Of all the objects found, only this one passes the check below, so just this
            // renderer is recolored.
            ColorChangeableObject[] arr = FindObjectsOfType<ColorChangeableObject>();

            foreach (var colorChangebleObject in arr)
            {
                if (colorChangebleObject == this)
                {
                    if (colorChangebleObject.GetComponent<Renderer>() != null)
                    {
                        Material[] mats = new Material[colorChangebleObject.GetComponent<Renderer>().materials.Length];
                        for (int i = 0; i < colorChangebleObject.GetComponent<Renderer>().materials.Length; i++)
                        {
                            // Slots are matched by render queue, not by material identity: with
                            // slot 0 at queue 2000 and a changeable material at 2000, slot 0 gets
                            // chosenMaterial. Unmatched slots keep their current material, and a
                            // slot stays null when every matList entry is null.
                            for (int j = 0; j < matList.Count; j++)
                            {
                                if (matList[j] != null)
                                {
                                    if (matList[j].renderQueue.Equals(colorChangebleObject.GetComponent<Renderer>().materials[i].renderQueue))
                                    {
                                        matList[j] = chosenMaterial;
                                        mats[i] = chosenMaterial;
                                    }
                                    else if (mats[i] == null)
                                    {
                                        mats[i] = colorChangebleObject.GetComponent<Renderer>().materials[i];
                                    }
                                }
                            }
                        }

                        // The whole array is assigned back because changing elements of the array
                        // read from Renderer.materials does not update the renderer.
                        colorChangebleObject.GetComponent<Renderer>().materials = mats;
                    }
                    if (shouldSpawnParticle)
                    {
                        GameObject particle;
                        Vector3 particlePosition = colorChangebleObject.transform.position;
                        // Every color other than Blue, White included, spawns the red particle,
                        // which is despawned after two seconds.
                        if (cult.player.PlayerColor == PlayersControler.TeamColor.Blue)
                        {
                            particle = GameFlowController.i.PrefabsManager.Particles.terainConqueredBlue;
                        }
                        else
                        {
                            particle = GameFlowController.i.PrefabsManager.Particles.terainConqueredRed;
                        }
                        CGC.i.poolManager.SpawnAndDespawnAfter(particle, particlePosition, TERRAIN_CONQUERED_PARTICLE_DESPAWN_TIME);
                    }
                }
            }
            colorInterpolation = true;
        }
    }
}
