/*
 * Tints a region plane with the colour of the player who owns the nearest building, at a set
 * alpha, after a conversion finishes. The plane is shown only once a nearest building is known.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class RegionPlaneColorChanger : AdjustToPlayerColorHandler
    {
        public float alpha;
        
        private MeshRenderer meshRenderer;

        internal override void Initialize()
        {
            // Must run before ChangeObjectOnConvertFinish, since the coroutine uses meshRenderer.
            meshRenderer = GetComponent<MeshRenderer>();
            base.Initialize();
        }

        public override void ChangeObjectOnConvertFinish()
        {
            StartCoroutine(ChangeToRegionColor());
        }

        private IEnumerator ChangeToRegionColor()
        {
            // Waits one frame at a time, with no limit, until a nearest building exists.
            while (NearestBuilding == null)
            {
                yield return null;
            }

            gameObject.SetActive(true);
            Color newColor = NearestBuilding.Cult.player.LiterallyPlayerColor;
            newColor.a = alpha;
            // Unity's .material gives this renderer its own material instance, so other planes
            // keep their colour.
            meshRenderer.material.color = newColor;
        }
    }
}
