/*
 * Fades a dead unit's body mesh from its start colour to colorFinished, swaps in a corpse material
 * picked by the unit's cult relative to the local player's, and later dissolves and destroys the
 * parent object. DeathStart must run first, because Update does nothing until it sets
 * _isDeathStarted. startDecompositionOfCorpse then starts the removal countdown, and removal never
 * begins while startingTime is still 0. The colour fade and the countdown read CGC.time, while the
 * dissolve advances by Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    /// <summary>
    ///     Class that changes corpse model color in time. 
    /// </summary>

    public class CorpseManager : MonoBehaviour
    {
        [HideInInspector] public PersonObject mainObject;
        
        [SerializeField, FormerlySerializedAs("playerCorpseMaterial")]
        private Material _playerCorpseMaterial;
        [SerializeField, FormerlySerializedAs("enemyCorpseMaterial")]
        private Material _enemyCorpseMaterial;
        [SerializeField, FormerlySerializedAs("neutralCorpseMaterial")]
        private Material _neutralCorpseMaterial;
        
        [HideInInspector]
        public Color colorStart;
        public Color colorFinished = Color.black;

        //the time during which the corpse is decomposing
        public float timeOfDisappearing = 5.0f;
        public float timeToDestroy = 5.0f;
        public bool disappearAfterTime = false;
        public Renderer[]
            testingCorpseMeshes; //This solution is hardcoded because it's used for testing corpses.
        
        [FormerlySerializedAs("bodyMesh")] [SerializeField] private GameObject _bodyMesh;
        [SerializeField, FormerlySerializedAs("additionalBodyMeshes")] private GameObject[] _additionalBodyMeshes;

        private Color _bodyColor;
        private float _passedTimeOfDisappearing;
        private Renderer _bodyMeshRenderer;
        internal float startingTime;

        private bool _isDeathStarted;
        private float _interpolationTimeStarted = 0.0f;

        private void Awake()
        {
            _bodyMeshRenderer = _bodyMesh.GetComponent<Renderer>();
            // The material's current _Color becomes the fade's start, and ColorChange keeps
            // lerping from it even after SwapBodyToCorpse replaces the material.
            colorStart = _bodyMeshRenderer.material.GetColor("_Color");
        }

        /// <summary>
        ///     Called once time to start changing corpse color and to start destorying it after X time after the death
        /// </summary>

        public void startDecompositionOfCorpse()
        {
            startingTime = CGC.time;
        }


        private void Update()
        {
            if (_isDeathStarted)
            {
                ColorChange();

                // Dissolve is reset every frame, so the corpse stays whole until the countdown
                // passes; once dissolving starts, the branch below overwrites this in the same
                // frame.
                _bodyMeshRenderer.material.SetFloat("_DissolveAmount", 0f);

                // For example, with startingTime 10 and timeToDestroy 5, nothing below runs until
                // CGC.time reaches 15.
                if (CGC.time - startingTime < timeToDestroy || startingTime == 0) return;

                if (disappearAfterTime && _passedTimeOfDisappearing < timeOfDisappearing)
                {
                    _passedTimeOfDisappearing += Time.deltaTime;
                    // With timeOfDisappearing 5 the amount climbs from 0 to 1 over about five
                    // seconds of frames; once it reaches 5, or if disappearAfterTime is false, the
                    // else branch runs.
                    _bodyMeshRenderer.material.SetFloat("_DissolveAmount", _passedTimeOfDisappearing/ timeOfDisappearing);
                }
                else
                {
                    // The parent is destroyed, not this object, so the component needs a parent
                    // transform; destroying the parent removes this object too.
                    Destroy(transform.parent.gameObject);
                }
            }
        }

        public void DeathStart()
        {
            // The body and the extra meshes move to layer 0, Unity's Default layer.
            _bodyMesh.layer = 0;

            foreach (var additionalBodyMesh in _additionalBodyMeshes) additionalBodyMesh.layer = 0;

            _interpolationTimeStarted = CGC.time;

            _isDeathStarted = true;
        }

        public void SwapBodyToCorpse()
        {
            _bodyMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

            var corpseMaterial = _neutralCorpseMaterial;

            // The local player's own cult gets the player material, any other cult except the
            // neutral one gets the enemy material, and the neutral cult keeps the neutral
            // material.
            if (mainObject.Cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                corpseMaterial = _playerCorpseMaterial;
            }
            else if (mainObject.Cult != Cult.NeutralCult())
            {
                corpseMaterial = _enemyCorpseMaterial;
            }

            _bodyMeshRenderer.material = corpseMaterial;

            foreach (var additionalBodyMesh in _additionalBodyMeshes) additionalBodyMesh.SetActive(false);
        }

        public void ColorChange()
        {
            // The fade lasts one second: 0.25 s after DeathStart the colour is a quarter of the
            // way to colorFinished, and from 1 s on it stays there.
            _bodyColor = Color.Lerp(colorStart, colorFinished, Mathf.Clamp(CGC.time - _interpolationTimeStarted, 0.0f, 1.0f));
            _bodyMeshRenderer.material.SetColor("_Color", _bodyColor);
        }
    }
}
