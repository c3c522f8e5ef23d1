/*
 * Drives a billboard's look as the nearest building changes hands between the neutral cult, the
 * local player's cult and other cults. AssignAll runs once after the base setup. It picks the
 * starting texture pair and material set, and records which building shader carries the
 * "_Interpolationlevel" blend. ChangeObjectDuringConvert is called repeatedly during a conversion:
 * it eases that blend toward the building's faith fraction and starts a timed crossfade of
 * "_Phase" toward the new owner's textures. ChangeObjectOnConvertFinish snaps materials and
 * textures to the final owner, and ForceChange fades in a replacement texture while blocking
 * convert-driven texture switches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using DG.Tweening;
using System;
using UnityEngine.Profiling;

namespace Cult
{
    public class BillboardInterpolator : AdjustToPlayerColorHandler
    {
        #region monobehaviour

        /// <summary>
        /// Passed to Cult.GetBillboardTexture to choose which texture fits this billboard's
        /// proportions.
        /// </summary>
        public enum BillboardSize
        {
            Small,
            Vertical, //2, 1
            Horizontal, //1,2
            Square //1,1
        }

        /// <summary>
        /// GlobalTextures builds the player texture lists at runtime from the owning cult's
        /// billboard texture; StaticPreset keeps the lists set in the inspector.
        /// </summary>
        public enum BillboardType
        {
            GlobalTextures,
            StaticPreset //if static, default textures will be set to static
        }

        /// <summary>
        /// Texture pair shown while the building is neutral; AssignAll may replace it with a
        /// per-mission override from lookDifferentOnOtherLevels.
        /// </summary>
        public List<TextureParameters> NeutralTextures = new List<TextureParameters>(2);
        public List<Texture> PlayerPurpleTextures = new List<Texture>(2);
        public List<Texture> PlayerGreenTextures = new List<Texture>(2);
        internal bool prepareToConverting = true;
        private bool shouldEnable = true;

        public float interpolationTime = 7.0f;

        private ParticleSystem _glitchParticle = null;
        private Renderer _myRenderer = null;
        private Shader _shaderFound = null;
        private float _step = 0;
        /// <summary>
        /// Cult that the last crossfade was started for; ChangeObjectDuringConvert only acts on
        /// textures when the target or direction differs from it.
        /// </summary>
        private Cult actualTargetCult;
        /// <summary>
        /// Current "_Phase" value during a forced change, lerped from 1 to 0 by ForceChanger; the
        /// loop ends when it reaches exactly 0.
        /// </summary>
        private float actualValue = 0;
        /// <summary>
        /// Blend level on the building shader, on a 0 to 2 scale: AssignAll sets 1 for neutral, 2
        /// for the local player's cult and 0 for any other cult.
        /// </summary>
        private float actualVisualisation;
        private Shader buildingShader1 = null;
        private Shader buildingShader2 = null;
        private Shader buildingShader5 = null;
        /// <summary>
        /// Running InterpolateBetweenTextures coroutine, or null when none runs; only one crossfade
        /// is started at a time.
        /// </summary>
        private Coroutine changer;
        private float forceChangeTimer;
        /// <summary>
        /// True while a ForceChange fade is running, which stops ChangeObjectDuringConvert from
        /// swapping textures or starting a crossfade.
        /// </summary>
        private bool forceStop;
        private float lastTime = 0;
        /// <summary>
        /// Per-mission neutral texture overrides, matched by missionName against the current map's
        /// scene name.
        /// </summary>
        public List<LookDifferentOnOtherLevels> lookDifferentOnOtherLevels;
        /// <summary>
        /// Neutral, ally and enemy material sets; Awake fills any empty set from the renderer so
        /// ChangeObjectOnConvertFinish always has one to assign.
        /// </summary>
        public MaterialsSet materials;
        public BillboardSize sizeOfBillboard;

        public BillboardType typeOfBillboard = BillboardType.StaticPreset;
        /// <summary>
        /// Pair of texture settings pushed into "_MainTex" and "_MainTex2".
        /// </summary>
        private List<TextureParameters> targetTextures;
        /// <summary>
        /// Smoothed conversion fraction from 0 to 1 that ChangeObjectDuringConvert eases toward the
        /// building's faith ratio; InterpolateBetweenTextures also writes its phase here.
        /// </summary>
        private float tempVisualisation;
        private Shader thisShader;

        /// <summary>
        /// Caches the Renderer on first use so later accesses skip GetComponent.
        /// </summary>
        internal Renderer myRenderer
        {
            get
            {
                if (this._myRenderer == null)
                {
                    this._myRenderer = base.GetComponent<Renderer>();
                }
                return this._myRenderer;
            }
        }

        protected void Awake()
        {
            // Each set is copied from the renderer's current shared materials into a new list, so
            // later changes to the renderer do not alter the stored set.
            if (materials.neutralMaterials == null || materials.neutralMaterials.Count == 0)
            {
                materials.neutralMaterials = myRenderer.sharedMaterials.ToList();
            }
            if (materials.allyMaterials == null || materials.allyMaterials.Count == 0)
            {
                materials.allyMaterials = myRenderer.sharedMaterials.ToList();
            }
            if (materials.enemyMaterials == null || materials.enemyMaterials.Count == 0)
            {
                materials.enemyMaterials = myRenderer.sharedMaterials.ToList();
            }
        }

        internal override void Initialize()
        {
            // thisShader is the shader that the "_MainTex"/"_MainTex2"/"_Phase" texture blend is
            // applied to; the other methods compare the renderer's material shader against it.
            thisShader = Shader.Find("Sci-Fi/SSFS/Base");
            base.Initialize();
        }

        public override IEnumerator AssignAll()
        {
            // Waits for the base class setup to finish before reading NearestBuilding.
            yield return StartCoroutine(base.AssignAll());

            #region assigning Building
            // Runs only until assigned is set; the early exit below leaves assigned false, so a
            // later call tries again.
            if (!assigned)
            {
                // These three are the building shaders whose "_Interpolationlevel" this class
                // drives.
                buildingShader1 = Shader.Find("UFoW/RalnoFen/BilboardChangeing3");
                buildingShader2 = Shader.Find("UFoW/RalnoFen/Region tiling");
                buildingShader5 = Shader.Find("HOLO/Holo_adv_colorChanger");
                if (NearestBuilding == null)
                {
                    yield break;
                }
                else if (NearestBuilding.Cult == Cult.NeutralCult() && !NearestBuilding.isPreConquered)
                {
                    actualVisualisation = 1;
                    tempVisualisation = 0;
                    // A mission-specific neutral texture set replaces the inspector one when the
                    // current scene name matches an entry.
                    if (lookDifferentOnOtherLevels.Exists(x => x.missionName == CGC.i.mapSettings.sceneName))
                    {
                        NeutralTextures = lookDifferentOnOtherLevels.Find(x => x.missionName == CGC.i.mapSettings.sceneName).NeutralTextures;
                    }
                    targetTextures = NeutralTextures;
                }
                else
                {
                    // A pre-conquered building can still report the neutral cult here, so this
                    // polls once a second until an owner is set.
                    while (NearestBuilding.Cult == Cult.NeutralCult())
                    {
                        yield return new WaitForSeconds(1);
                    }

                    actualVisualisation = NearestBuilding.Cult.player == CGC.i.PlayersControler.localPlayer ? 2 : 0;
                    tempVisualisation = 1;

                    //if tempVisualisation is 1 means the building is converted
                    ChangeObjectOnConvertFinish();
                    if (typeOfBillboard == BillboardType.StaticPreset)
                    {
                        if (NearestBuilding.Cult.player == CGC.i.PlayersControler.localPlayer)
                        {
                            targetTextures = Texture2TextureParameters(PlayerPurpleTextures);
                        }
                        else
                        {
                            targetTextures = Texture2TextureParameters(PlayerGreenTextures);
                        }
                    }
                    else
                    {
                        targetTextures = new List<TextureParameters>();
                        // Both slots get the same cult texture with unit tiling and offset (1, 0);
                        // the result is written back into the matching player list so later
                        // crossfades use it.
                        targetTextures.Add(new TextureParameters(NearestBuilding.Cult.GetBillboardTexture(sizeOfBillboard), Vector2.one, Vector2.right));
                        targetTextures.Add(new TextureParameters(NearestBuilding.Cult.GetBillboardTexture(sizeOfBillboard), Vector2.one, Vector2.right));
                        if (NearestBuilding.Cult.player == CGC.i.PlayersControler.localPlayer)
                        {
                            PlayerPurpleTextures = TextureParameters2Texture(targetTextures);
                        }
                        else
                        {
                            PlayerGreenTextures = TextureParameters2Texture(targetTextures);
                        }
                    }

                    tempVisualisation = 1;
                }
                // Using .material gives this renderer its own material instance, so these texture
                // writes do not change other renderers that share the asset.
                if (myRenderer.material.shader == thisShader && targetTextures.Count > 0)
                {
                   
                    myRenderer.material.SetTexture("_MainTex", targetTextures[0].texture);
                    myRenderer.material.SetTextureScale("_MainTex", targetTextures[0].tiling);
                    myRenderer.material.SetTextureOffset("_MainTex", targetTextures[0].offset);
                    myRenderer.material.SetTexture("_MainTex2", targetTextures[1].texture);
                    myRenderer.material.SetTextureScale("_MainTex2", targetTextures[1].tiling);
                    myRenderer.material.SetTextureOffset("_MainTex2", targetTextures[1].offset);
                }

                try
                {
                    if (myRenderer != null)
                    {
                        // Only the first material using one of the three building shaders is
                        // recorded in _shaderFound; ChangeObjectDuringConvert later updates only
                        // materials with that shader.
                        foreach (var material in myRenderer.materials)
                        {
                            if (material.shader.name == buildingShader1.name)
                            {
                                _shaderFound = buildingShader1;
                                material.SetFloat("_Interpolationlevel", actualVisualisation);
                                break;
                            }
                            else if (material.shader.name == buildingShader2.name)
                            {
                                _shaderFound = buildingShader2;
                                material.SetFloat("_Interpolationlevel", actualVisualisation);
                                break;
                            }
                            else if (material.shader.name == buildingShader5.name)
                            {
                                _shaderFound = buildingShader5;
                                material.SetFloat("_Interpolationlevel", actualVisualisation);
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
                assigned = true;
            }
            #endregion
        }

        public override void ChangeObjectDuringConvert(Cult targetCult, bool increasing = true, bool force = false)
        {
            #region assigning Building
            if (assigned)
            {
                if (NearestBuilding != null)
                {
                    // Ratio example: 30 of 100 faith gives percentage 0.3.
                    int number = NearestBuilding.ContainingFaith;
                    int maxnumber = NearestBuilding.MaxContainingFaith;
                    //Teraz jak mamy zresetowany licznik do 0-maxnumber moge normalnie liczyc procenty
                    float percentage = (float) number / (float) maxnumber;
                    bool convertingForPlayer = NearestBuilding.ConvertingCult == CGC.i.PlayersControler.localPlayer.Cult;
                    
                    // Each call covers one tenth of the remaining gap. With tempVisualisation 0
                    // and percentage 0.3, _step is 0.03 and tempVisualisation becomes 0.03. For
                    // the local player, actualVisualisation then goes from 1 to 1.03, heading
                    // toward 2; for another cult the step is negated, so it goes from 1 to 0.97,
                    // heading toward 0.
                    if (Mathf.Abs(percentage - tempVisualisation) > float.Epsilon)
                    {
                        Material[] mats = GetComponent<Renderer>().materials;
                        for (int q = 0; q < mats.Length; ++q)
                        {
                            if (mats[q].shader == _shaderFound)
                            {

                                if (force)
                                {
                                    // A forced update jumps straight to the local-player end of
                                    // the scale.
                                    mats[q].SetFloat("_Interpolationlevel", 2);
                                }
                                else
                                {
                                    _step = (percentage - tempVisualisation)/10;
                                    tempVisualisation += _step;

                                    //jak konwertuje pozytywnie, to najpierw neutralnosc idzie do 0
                                    if (convertingForPlayer == false)
                                    {
                                        //jak konweruje negatywnie to intepolacja juz miedzy 1 i 2
                                        _step *= -1;
                                    }
                                    actualVisualisation += _step;
                                    mats[q].SetFloat("_Interpolationlevel", actualVisualisation);

                                    // At full faith, once the blend is nearly done it snaps to the
                                    // owner's end: 0 when the conversion is not for the local
                                    // player and the building is already owned, 2 otherwise.
                                    if (number >= maxnumber && actualVisualisation>0.99f)
                                    {
                                        if (convertingForPlayer == false && NearestBuilding.Cult!=Cult.NeutralCult())
                                        {
                                            actualVisualisation = 0;
                                        }
                                        else
                                        {
                                            actualVisualisation = 2;
                                        }
                                        mats[q].SetFloat("_Interpolationlevel", actualVisualisation);
                                    }
                                    else
                                    {
                                        // When faith has drained and the blend has fallen near 0,
                                        // it resets to 1, the neutral level.
                                        if (NearestBuilding.ContainingFaith <= 0 && actualVisualisation<0.01f)
                                        {
                                            actualVisualisation = 1;
                                            mats[q].SetFloat("_Interpolationlevel", actualVisualisation);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (forceStop == false)
                {
                    if (targetCult != actualTargetCult || this.increasing != increasing)
                    {
                        actualTargetCult = targetCult;

                        // In GlobalTextures mode, the matching player list is refreshed from the
                        // target cult, so the crossfade below shows that cult's texture.
                        if (typeOfBillboard == BillboardType.GlobalTextures)
                        {
                            if (targetCult == CGC.i.PlayersControler.localPlayer.Cult)
                            {
                                PlayerPurpleTextures.Clear();
                                PlayerPurpleTextures.Add(targetCult.GetBillboardTexture(sizeOfBillboard));
                                PlayerPurpleTextures.Add(targetCult.GetBillboardTexture(sizeOfBillboard));
                            }
                            else if (targetCult != Cult.NeutralCult())
                            {
                                PlayerGreenTextures.Clear();
                                PlayerGreenTextures.Add(targetCult.GetBillboardTexture(sizeOfBillboard));
                                PlayerGreenTextures.Add(targetCult.GetBillboardTexture(sizeOfBillboard));
                            }
                        }
                        if (changer == null)
                        {
                            // A decreasing conversion fades back toward the neutral textures
                            // rather than toward the converting cult.
                            if (increasing)
                            {
                                changer = StartCoroutine(InterpolateBetweenTextures(remainingTime, targetCult));
                            }
                            else
                            {
                                changer = StartCoroutine(InterpolateBetweenTextures(remainingTime, Cult.NeutralCult()));
                            }
                        }
                    }
                }
            }
            #endregion
        }

        public override void ChangeObjectOnConvertFinish()
        {
            // Returns early on a disabled or inactive object; ActualizePlayersTextures may call
            // ForceChange, which starts a coroutine, and Unity cannot start one on an inactive
            // GameObject.
            if (!enabled || gameObject.activeSelf == false) return;

            if (NearestBuilding != null)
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
            // Any unfinished crossfade is stopped so it cannot overwrite the final "_Phase" value
            // set next.
            if (changer != null)
            {
                StopCoroutine(changer);
                changer = null;
            }
            myRenderer.material.SetFloat("_Phase", 1);

            ActualizePlayersTextures(NearestBuilding.Cult);
        }

        /// <summary>
        /// Puts changeTo in "_MainTex2" at phase 1, then ForceChanger fades the phase to 0 over
        /// changingTime seconds. During the fade, forceStop blocks convert-driven texture changes.
        /// </summary>
        public void ForceChange(TextureParameters changeTo, float changingTime = 3f)
        {
            if (changeTo == null)
                return;
            forceStop = true;
            forceChangeTimer = 0;
            actualValue = 1;
            myRenderer.material.SetFloat("_Phase", 1);
            myRenderer.material.SetTexture("_MainTex2", changeTo.texture);
            myRenderer.material.SetTextureScale("_MainTex2", changeTo.tiling);
            myRenderer.material.SetTextureOffset("_MainTex2", changeTo.offset);

            StartCoroutine(ForceChanger(changingTime));
        }

        /// <summary>
        /// Steps every 0.02 s of scaled time. Mathf.Lerp clamps its factor, so actualValue reaches
        /// exactly 0 once forceChangeTimer passes changingTime. With a changingTime of 2 that takes
        /// about 100 steps.
        /// </summary>
        private IEnumerator ForceChanger(float changingTime)
        {
            while (actualValue != 0)
            {
                actualValue = Mathf.Lerp(1f, 0f, forceChangeTimer/changingTime);
                if (myRenderer.material.shader == thisShader)
                {
                    myRenderer.material.SetFloat("_Phase", actualValue);
                }
                yield return new WaitForSeconds(0.02f);
                forceChangeTimer += 0.02f;
            }
            forceStop = false;
            yield break;
        }
        /// <summary>
        /// Sets targetTextures for the given owner and applies them. For cult-driven billboards it
        /// first rebuilds the player list and crossfades over 2 s via ForceChange.
        /// </summary>
        public void ActualizePlayersTextures(Cult cult)
        {
            if (cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                if (typeOfBillboard != BillboardType.StaticPreset)
                {
                    PlayerPurpleTextures.Clear();
                    Cult playerCult = CGC.i.PlayersControler.localPlayer.Cult;
                    TextureParameters replace = new TextureParameters(playerCult.GetBillboardTexture(sizeOfBillboard), Vector2.one, Vector2.right);
                    ForceChange(replace, 2);
                    PlayerPurpleTextures.Add(replace.texture);
                    PlayerPurpleTextures.Add(playerCult.GetBillboardTexture(sizeOfBillboard));
                }
                targetTextures = Texture2TextureParameters(PlayerPurpleTextures);
            }
            else if (cult == Cult.NeutralCult())
            {
                targetTextures = NeutralTextures;
            }
            else
            {
                if (typeOfBillboard != BillboardType.StaticPreset)
                {
                    PlayerGreenTextures.Clear();
                    // The enemy texture comes from the first player whose cult is neither neutral
                    // nor the local one, not from the cult argument.
                    Cult targetCult = CGC.i.PlayersControler.players.ToList().Find(x => x.Cult != Cult.NeutralCult() && x.Cult != CGC.i.PlayersControler.localPlayer.Cult).Cult;
                    TextureParameters replace = new TextureParameters(targetCult.GetBillboardTexture(sizeOfBillboard), Vector2.one, Vector2.right);
                    ForceChange(replace, 2);
                    PlayerGreenTextures.Add(replace.texture);
                    PlayerGreenTextures.Add(targetCult.GetBillboardTexture(sizeOfBillboard));
                }
        
                targetTextures = Texture2TextureParameters(PlayerGreenTextures);
            }
            // Textures are applied only when exactly two entries are ready.
            if (targetTextures == null || targetTextures.Count != 2)
                return;

            //Pod materialem jakie tekstury siedzą do static presetu
            myRenderer.material.SetTexture("_MainTex", targetTextures[0].texture);
            myRenderer.material.SetTextureScale("_MainTex", targetTextures[0].tiling);
            myRenderer.material.SetTextureOffset("_MainTex", targetTextures[0].offset);
            myRenderer.material.SetTexture("_MainTex2", targetTextures[1].texture);
            myRenderer.material.SetTextureScale("_MainTex2", targetTextures[1].tiling);
            myRenderer.material.SetTextureOffset("_MainTex2", targetTextures[1].offset);
        }

        /// <summary>
        /// Shows the target's first texture in "_MainTex" with phase 0, then raises "_Phase"
        /// linearly to timer/time every 0.02 s. For example, a time of 7 takes 350 ticks. The wait
        /// uses real time, so the fade continues while Time.timeScale is 0. If time is 0 or less,
        /// the loop is skipped.
        /// </summary>
        public IEnumerator InterpolateBetweenTextures(float time, Cult targetCult)
        {
            #region interpolation
            //Pod materialem jakie tekstury siedzą do static presetu
            float step = 0.02f;
            float timer = 0;
            myRenderer.material.SetFloat("_Phase", 0);
            if (targetCult != Cult.NeutralCult())
            {
                if (targetCult == CGC.i.PlayersControler.localPlayer.Cult)
                {
                    myRenderer.material.SetTexture("_MainTex", PlayerPurpleTextures[0]);
                    myRenderer.material.SetTextureScale("_MainTex", Vector2.one);
                    myRenderer.material.SetTextureOffset("_MainTex", Vector2.right);
                }
                else
                {
                    myRenderer.material.SetTexture("_MainTex", PlayerGreenTextures[0]);
                    myRenderer.material.SetTextureScale("_MainTex", Vector2.one);
                    myRenderer.material.SetTextureOffset("_MainTex", Vector2.right);
                }
            }
            else
            {
                myRenderer.material.SetTexture("_MainTex", NeutralTextures[0].texture);
                myRenderer.material.SetTextureScale("_MainTex", NeutralTextures[0].tiling);
                myRenderer.material.SetTextureOffset("_MainTex", NeutralTextures[0].offset);
            }

            while (timer < time)
            {
                if (myRenderer.material.shader == thisShader)
                {
                    tempVisualisation = timer / time;
                    myRenderer.material.SetFloat("_Phase", tempVisualisation);
                }
                else
                {
                    // On other shaders the phase only snaps to 0 when the building's faith has
                    // drained and the phase is already near 0.
                    if (NearestBuilding.ContainingFaith <= 0 && tempVisualisation < 0.01f)
                    {
                        tempVisualisation = 0;
                        myRenderer.material.SetFloat("_Phase", tempVisualisation);
                    }
                }
         
                yield return new WaitForSecondsRealtime(step);

                timer += step;
            }
            #endregion
            // Clearing changer lets the next ChangeObjectDuringConvert start a new crossfade.
            changer = null;
        }


        /// <summary>
        /// Always returns two slots, left null when the input is empty. Each texture is wrapped
        /// with unit tiling and offset (1, 0), the values InterpolateBetweenTextures also uses.
        /// </summary>
        private List<TextureParameters> Texture2TextureParameters(List<Texture> textures)
        {
            //Only primary and secondary texture applies here
            List<TextureParameters> converted = new List<TextureParameters>() { null, null };

            if (textures.Count > 0)
            {
                for (int i = 0; i < textures.Count; i++)
                {
                    converted[i] = new TextureParameters(textures[i], Vector2.one, Vector2.right);
                }
            }

            return converted;
        }

        /// <summary>
        /// Inverse of Texture2TextureParameters: two slots of plain textures, null where the input
        /// has no entry.
        /// </summary>
        private List<Texture> TextureParameters2Texture(List<TextureParameters> textures)
        {
            //Only primary and secondary texture applies here
            List<Texture> converted = new List<Texture>() { null, null };

            if (textures.Count > 0)
            {
                for (int i = 0; i < textures.Count; i++)
                {
                    converted[i] = textures[i].texture;
                }
            }

            return converted;
        }
        #endregion
    }
}
