/*
 * Recolors a prop by who owns it relative to the local player. Under a PersonObject it registers
 * with that person and swaps whole neutral, ally or enemy shared-material sets by the person's
 * cult. Other objects use the base setup, then find a material using one of three shaders and
 * drive its _Interpolationlevel while NearestBuilding is being converted. The assigned flag blocks
 * conversion updates until setup ends, and ChangeObjectOnConvertFinish snaps materials to the
 * final owner's set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace Cult
{
    /// <summary>
    /// Each list is turned into the renderer's sharedMaterials array as a whole, so its length sets
    /// how many material slots the renderer has.
    /// </summary>
    [Serializable]
    public class MaterialsSet
    {
        public List<Material> allyMaterials;
        public List<Material> neutralMaterials;
        public List<Material> enemyMaterials;
    }

    public class ColorHandler : AdjustToPlayerColorHandler
    {
        public MaterialsSet materials;

        private Shader buildingShader1;
        private Shader buildingShader2;
        private Shader buildingShader5;
        private Shader personShader;
        private Shader shaderFound;

        public PersonObject person;

        /// <summary>
        /// Blend value written to _Interpolationlevel: the code uses 0 for a building owned by
        /// another cult, 1 for neutral and 2 for the local player's.
        /// </summary>
        [Range(0, 2f)]
        public float actualVisualisation;
        float tempVisualisation;

        float step = 0;

        Cult currentOwner;

        private Renderer myRenderer;

        internal override void Initialize()
        {
            person = GetComponentInParent<PersonObject>();
            myRenderer = GetComponent<Renderer>();
            if (person != null)
            {
                if (!person.colorAdjustableObjects.Contains(this))
                {
                    person.colorAdjustableObjects.Add(this);
                }

                // Ownership is checked against the neutral cult first, then the local player's
                // cult; any other cult counts as enemy.
                if (person.Cult == Cult.NeutralCult())
                {
                    myRenderer.sharedMaterials = materials.neutralMaterials.ToArray();
                }
                else if (person.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                {
                    myRenderer.sharedMaterials = materials.allyMaterials.ToArray();
                }
                else
                {
                    myRenderer.sharedMaterials = materials.enemyMaterials.ToArray();
                }
                assigned = true;
            }
            else
            {
                // Objects without a parent person use the base setup, and assigned is left for
                // AssignAll to set.
                base.Initialize();
            }

        }

        public override IEnumerator AssignAll()
        {
            // Waits for the base coroutine first, so NearestBuilding is read only after the base
            // coroutine has run.
            yield return StartCoroutine(base.AssignAll());
            if (!assigned)
            {
                buildingShader1 = Shader.Find("UFoW/RalnoFen/BilboardChangeing3");
                buildingShader2 = Shader.Find("UFoW/RalnoFen/Region tiling");
                buildingShader5 = Shader.Find("HOLO/Holo_adv_colorChanger");

                if (NearestBuilding == null)
                {
                    yield break;
                }

                // A neutral building that is not pre-conquered starts at the neutral midpoint 1
                // with no progress. Otherwise the coroutine checks once a second until the
                // building has a non-neutral owner, then jumps to 2 or 0 and applies the final
                // material set.
                if (NearestBuilding.Cult == Cult.NeutralCult() && !NearestBuilding.isPreConquered)
                {
                    actualVisualisation = 1.0f;
                    tempVisualisation = 0;
                }
                else
                {
                    while (NearestBuilding.Cult == Cult.NeutralCult())
                    {
                        yield return new WaitForSeconds(1);
                    }
                    actualVisualisation = NearestBuilding.Cult.player == CGC.i.PlayersControler.localPlayer ? 2 : 0;
                    tempVisualisation = 1;
                    ChangeObjectOnConvertFinish();
                }

                // Only the first material whose shader name matches one of the three shaders is
                // remembered in shaderFound and given the starting value; any exception in this
                // search is caught, so assigned is still set.
                try
                {
                    if (myRenderer != null)
                    {

                        foreach (var mat in myRenderer.materials)
                        {
                            if (mat.shader.name == buildingShader1.name)
                            {
                                shaderFound = buildingShader1;
                                mat.SetFloat("_Interpolationlevel", actualVisualisation);

                                break;
                            }
                            else if (mat.shader.name == buildingShader2.name)
                            {
                                shaderFound = buildingShader2;
                                mat.SetFloat("_Interpolationlevel", actualVisualisation);

                                break;
                            }
                            else if (mat.shader.name == buildingShader5.name)
                            {
                                shaderFound = buildingShader5;
                                mat.SetFloat("_Interpolationlevel", actualVisualisation);

                                break;
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }

                // From here on ChangeObjectDuringConvert acts; an early exit on a null
                // NearestBuilding leaves assigned unset.
                assigned = true;
            }
        }

        public override void ChangeObjectDuringConvert(Cult targetCult, bool increasing = true, bool forceFullColor = false)
        {
            if (assigned && NearestBuilding != null)
            {
                int cultFaith = NearestBuilding.ContainingFaith;
                int cultMaxFaith = NearestBuilding.MaxContainingFaith;
                // Progress as a fraction, for example 30 of 120 faith gives 0.25; a
                // MaxContainingFaith of 0 gives infinity or NaN rather than an exception.
                float interpolationAmount = (float)(cultFaith) / cultMaxFaith;
                bool playerConvert = NearestBuilding.ConvertingCult == CGC.i.PlayersControler.localPlayer.Cult;
                // Nothing changes once the eased value has caught up with the real fraction.
                if (Mathf.Abs(interpolationAmount - tempVisualisation) > float.Epsilon)
                {
                    var mats = GetComponent<Renderer>().materials;
                    foreach (var mat in mats)
                    {
                        if (mat.shader == shaderFound)
                        {
                            if (forceFullColor)
                            {
                                mat.SetFloat("_Interpolationlevel", 2.0f);
                            }
                            else
                            {
                                // Closes a tenth of the gap on each call: going from 0 toward
                                // 0.25, the first step is 0.025. The same step is added to
                                // actualVisualisation, sign-flipped when another cult converts, so
                                // rising progress moves the local player's conversions toward 2
                                // and others' toward 0.
                                step = (interpolationAmount - tempVisualisation) / 10;
                                tempVisualisation += step;
                                if (!playerConvert)
                                    step *= -1;
                                actualVisualisation += step;

                                mat.SetFloat("_Interpolationlevel", actualVisualisation);

                                // At full faith, with the value past 0.99, it snaps to the end
                                // state: 0 when another cult converts an already owned building, 2
                                // otherwise. At zero faith with the value under 0.01, it resets to
                                // the neutral 1.
                                if (cultFaith >= cultMaxFaith && (actualVisualisation > 0.99f))
                                {
                                    if (!playerConvert && NearestBuilding.Cult != Cult.NeutralCult())
                                    {
                                        actualVisualisation = 0;
                                    }
                                    else
                                    {
                                        actualVisualisation = 2;
                                    }
                                    mat.SetFloat("_Interpolationlevel", actualVisualisation);
                                }
                                else if (NearestBuilding.ContainingFaith <= 0 && actualVisualisation < 0.01f)
                                {
                                    actualVisualisation = 1;
                                    mat.SetFloat("_Interpolationlevel", actualVisualisation);

                                }
                            }
                        }
                    }
                }
            }
        }

        public override void ChangeObjectOnConvertFinish()
        {
            // A person's cult takes precedence; only objects with no person use NearestBuilding's
            // owner, and with neither the materials are left as they are before the base call.
            if (person != null)
            {
                if (person.Cult == Cult.NeutralCult())
                {
                    myRenderer.sharedMaterials = materials.neutralMaterials.ToArray();
                }
                else if (person.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                {
                    myRenderer.sharedMaterials = materials.allyMaterials.ToArray();
                }
                else
                {
                    myRenderer.sharedMaterials = materials.enemyMaterials.ToArray();
                }
            }
            else if (NearestBuilding != null)
            {
                if (NearestBuilding.Cult == Cult.NeutralCult())
                {
                    myRenderer.sharedMaterials = materials.neutralMaterials.ToArray();
                }
                else if (NearestBuilding.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                {
                    myRenderer.sharedMaterials = materials.allyMaterials.ToArray();
                }
                else
                {
                    myRenderer.sharedMaterials = materials.enemyMaterials.ToArray();
                }
            }


            base.ChangeObjectOnConvertFinish();
        }
    }
}
