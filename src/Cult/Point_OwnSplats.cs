/*
 * A pointer variant that highlights people inside its sphere trigger. A PersonObject's mouse-over
 * particle is switched on while its collider overlaps and switched off when that collider leaves.
 * Every person the sphere has touched is remembered, so all of them can be switched off together
 * when the pointer is disabled or destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Werewolf.StatusIndicators.Components;

namespace Cult
{
    public class Point_OwnSplats : Point
    {
        public override float Scale
        {
            get { return scale; }
            set
            {
                // The radius follows the scale at a fixed ratio, so a scale of 4.2 gives a radius
                // of 2. The scale is stored before OnValueChanged, so listeners read the new
                // value.
                GetComponent<SphereCollider>().radius = value / 2.1f;
                scale = value;
                OnValueChanged();
            }
        }

        public override Vector3 Get3DMousePosition()
        {
            var mousePosition = Input.mousePosition;
            Ray ray = CGC.i.mainCamera.ScreenPointToRay(mousePosition);
            RaycastHit hit;
            // Casts up to 300 units against the layers in this mask; a miss returns the world
            // origin.
            if (Physics.Raycast(ray, out hit, 300, 33280))
            {
                return hit.point;
            }
            else
                return Vector3.zero;
        }
        /// <summary>
        /// Each person is added once and never removed here, so DeactivateOutlines also reaches
        /// people who have already left the sphere.
        /// </summary>
        private List<PersonObject> outlineActivated = new List<PersonObject>();
        private void OnTriggerEnter(Collider other)
        {
            PersonObject pObj = other.GetComponent<PersonObject>();
            if (pObj != null)
            {
                pObj.ActivateOnMouseOverParticle();
                if (!outlineActivated.Contains(pObj))
                {
                    outlineActivated.Add(pObj);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            PersonObject pObj = other.GetComponent<PersonObject>();
            if (pObj != null)
            {
                pObj.DeactivateOnMouseOverParticle();
            }
        }
        private void OnTriggerStay(Collider other)
        {
            PersonObject pObj = other.GetComponent<PersonObject>();
            if (pObj != null)
            {
                // Switched on again every physics step, so the effect comes back on while inside
                // even if something else turned it off.
                pObj.ActivateOnMouseOverParticle();
            }
        }

        internal void DeactivateOutlines()
        {
            foreach (PersonObject pObj in outlineActivated)
            {
                pObj.DeactivateOnMouseOverParticle();
            }
        }

        private void OnDestroy()
        {
            DeactivateOutlines();
        }
        private void OnDisable()
        {
            DeactivateOutlines();
        }

    }
}
