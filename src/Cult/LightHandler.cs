/*
 * Colors this object's Light and the renderers in objectsToChange by who owns NearestBuilding, a
 * member of the AdjustToPlayerColorHandler base. Initialize and the AssignAll coroutine set the
 * first color after the base logic runs. ChangeObjectDuringConvert switches the light to
 * duringConvertLight. ChangeObjectOnConvertFinish settles on PlayerLight or EnemyLight for both
 * light and renderers, then calls the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class LightHandler : AdjustToPlayerColorHandler
    {
        public List<LightInfo> lights;
        public LightInfo PlayerLight;
        public LightInfo EnemyLight;
        public bool ownNeutralLight;
        public LightInfo neutralLight;
        public LightInfo duringConvertLight;
        private LightInfo lightToSet;
        private LightInfo actualLight;
        public float actualVisualisation;
        public List<MeshRenderer> objectsToChange;
        public Light spotlight;
        private Light _objectsLight;
        private float step = 0.1f;
        private double epsilon = 0.001;

        /// <summary>
        /// Lazily caches GetComponent&lt;Light&gt;(); AssignAll also sets it explicitly.
        /// </summary>
        public Light objectsLight
        {
            get
            {
                if (_objectsLight == null)
                {
                    _objectsLight = GetComponent<Light>();
                }
                return _objectsLight;
            }
            set
            {
                _objectsLight = value;
            }
        }

        internal override void Initialize()
        {
            lights = new List<LightInfo>();
            base.Initialize();
            // Without a nearest building, the renderers take the spotlight's color and the light
            // itself is left alone.
            if (NearestBuilding == null && spotlight != null)
            {
                AffectObjectsList(spotlight.color);
            }
        }

        public override IEnumerator AssignAll()
        {
            yield return StartCoroutine(base.AssignAll());

            // Nothing below runs when assigned is already true after the base coroutine.
            if (!assigned)
            {
                if (NearestBuilding == null)
                {
                    yield break;
                }

                if (GetComponent<Light>() == null)
                {
                    Debug.LogError("object has no light component attached");
                }
                else
                {
                    objectsLight = GetComponent<Light>();
                }

                // Pre-conquered neutral buildings take the else branch and wait there. For
                // example, a neutral building flagged isPreConquered polls once per second until
                // its Cult changes, then gets PlayerLight or EnemyLight.
                if (NearestBuilding.Cult == Cult.NeutralCult() && !NearestBuilding.isPreConquered)
                {
                    if (ownNeutralLight)
                    {
                        lightToSet = neutralLight;
                    }
                    else
                    {
                        // The default neutral light is opaque white at intensity 3.
                        lightToSet = new LightInfo();
                        lightToSet.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        lightToSet.intensity = 3.0f;
                    }
                }
                else
                {
                    while (NearestBuilding.Cult == Cult.NeutralCult())
                    {
                        yield return new WaitForSeconds(1.0f);
                    }

                    if (NearestBuilding.Cult.player == CGC.i.PlayersControler.localPlayer)
                    {
                        lightToSet = PlayerLight;
                    }
                    else
                    {
                        lightToSet = EnemyLight;
                    }
                }

                actualLight = lightToSet;
                objectsLight.color = lightToSet.color;
                objectsLight.intensity = lightToSet.intensity;
                AffectObjectsList(lightToSet.color);
            }
        }

        /// <summary>
        /// Ignores its arguments and leaves the renderers' colors unchanged.
        /// </summary>
        public override void ChangeObjectDuringConvert(Cult targetCult, bool increasing = true, bool forceFullColor = false)
        {
            objectsLight.color = duringConvertLight.color;
            objectsLight.intensity = duringConvertLight.intensity;
        }

        public override void ChangeObjectOnConvertFinish()
        {
            Color newColor;
            // Compares cults here, whereas AssignAll compares the cult's player with the local
            // player.
            if (NearestBuilding.Cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                newColor = PlayerLight.color;
                objectsLight.intensity = PlayerLight.intensity;
            }
            else
            {
                newColor = EnemyLight.color;
                objectsLight.intensity = EnemyLight.intensity;
            }

            AffectObjectsList(newColor);
            objectsLight.color = newColor;
            base.ChangeObjectOnConvertFinish();
        }

        private void AffectObjectsList(Color newColor)
        {
            foreach (MeshRenderer element in objectsToChange)
            {
                // Unity's material property gives each renderer its own material instance, so only
                // these renderers change.
                element.material.color = newColor;
            }
        }
    }
}
