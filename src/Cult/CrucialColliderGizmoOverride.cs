/*
 * Redraws collider gizmos in colors chosen by the height of the collider's top. After the
 * inherited drawing, the host's first Collider is drawn again, green when the top of its bounds is
 * below SHOOTABLE_THRESHOLD and red otherwise. The redraw uses the inherited draw helper and the
 * drawWire and drawFill switches, with each color's alpha scaled by overallAlpha.
 */
using UnityEngine;

namespace Cult
{
    public class CrucialColliderGizmoOverride : CrucialColliderGizmo
    {
        /// <summary>
        /// World-space height compared strictly, so a top at 4.9 uses the shootable-through colors
        /// and a top at exactly 5 uses the blocking colors.
        /// </summary>
        private const int SHOOTABLE_THRESHOLD = 5;

        public Color shootableThroughWireColor = Color.green;
        public Color shootableThroughFillColor = new Color(0f, 1f, 0f, 0.15f);
        public Color shootBlockingWireColorOverride = new Color(0.56f, 0f, 0.08f, 0.8f);
        public Color shootBlockingFillColorOverride = new Color(0.85f, 0f, 0f, 0.15f);

        protected override void DrawColliders(GameObject hostGameObject)
        {
            base.DrawColliders(hostGameObject);

            var collider = hostGameObject.GetComponent<Collider>();
            // Hosts without a Collider keep only the inherited drawing.
            if(collider != null)
            {
                float yMax = collider.bounds.max.y;
                if (yMax < SHOOTABLE_THRESHOLD)
                {
                    // Alpha is multiplied rather than replaced; for example, a fill alpha of 0.15
                    // with overallAlpha 0.5 draws at 0.075.
                    Gizmos.color = new Color(shootableThroughWireColor.r, shootableThroughWireColor.g, shootableThroughWireColor.b, shootableThroughWireColor.a * overallAlpha);
                    if (drawWire)
                    {
                        draw(Gizmos.DrawWireCube, Gizmos.DrawWireSphere, Gizmos.DrawLine);
                    }

                    Gizmos.color = new Color(shootableThroughFillColor.r, shootableThroughFillColor.g, shootableThroughFillColor.b, shootableThroughFillColor.a * overallAlpha);
                    if (drawFill)
                    {
                        draw(Gizmos.DrawCube, Gizmos.DrawSphere, Gizmos.DrawLine);
                    }
                }
                else
                {
                    Gizmos.color = new Color(shootBlockingWireColorOverride.r, shootBlockingWireColorOverride.g, shootBlockingWireColorOverride.b, shootBlockingWireColorOverride.a * overallAlpha);
                    if (drawWire)
                    {
                        draw(Gizmos.DrawWireCube, Gizmos.DrawWireSphere, Gizmos.DrawLine);
                    }

                    Gizmos.color = new Color(shootBlockingFillColorOverride.r, shootBlockingFillColorOverride.g, shootBlockingFillColorOverride.b, shootBlockingFillColorOverride.a * overallAlpha);
                    if (drawFill)
                    {
                        draw(Gizmos.DrawCube, Gizmos.DrawSphere, Gizmos.DrawLine);
                    }
                }

            }
        }
    }
}
