/*
 * Makes a building act as a gate whose animator state and colliders follow an open or closed flag.
 * Its starting state can be overridden per mission by scene name. Only gates marked openable can
 * be selected, hovered or converted. Once a cult other than the neutral one owns a closed gate,
 * the per-frame update opens it.
 */
using System;
using Cult;
using Lean.Pool;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult {
    public class Gate : Building {
        [Serializable]
        public class ClosedOverride {
            /// <summary>
            /// Matched against CGC's current map scene name in Awake; the first matching entry
            /// wins.
            /// </summary>
            public string missionName;
            public Boolean isClosed;
        }

        public List<ClosedOverride> missionOverridesOfClosed;

        public bool isClosed;
        public bool openable;

        public override bool CanBeSelected {
            get {
                return openable;
            }
        }

        protected override ECategoryEntry RelationCategory {
            get {
                return ECategoryEntry.Neutral;
            }
        }

        /// <summary>
        /// Each conversion attempt records the time, even on a gate that isn't openable, but only
        /// openable gates pass the conversion to the base building.
        /// </summary>
        protected override void ContinuesConvert(Cult newCult, int valueChange) {
            triedToOpenTime = CGC.time;
            if (openable) {
                base.ContinuesConvert(newCult, valueChange);
            }
        }

        internal float triedToOpenTime;

        public void open() {
            isClosed = false;
            GetComponent<Animator>().SetBool("isClosed", false);
            NodesActivation(true);

            // Fetches the colliders when open runs before Start has cached them, as it does from
            // Awake.
            if (colliders == null || colliders.Length == 0) {
                colliders = GetComponents<Collider>();
            }

            // isClosed is false at this point, so this disables every collider found.
            foreach (Collider b in colliders) {
                if (b != null) {
                    b.enabled = isClosed;
                }
            }
        }

        public void close() {
            isClosed = true;
            GetComponent<Animator>().SetBool("isClosed", true);
            NodesActivation(false);
        }

        private void NodesActivation(bool act) {
        }

        Collider[] colliders;

        private void Awake() {
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.Gate;

            // Without map settings the serialized isClosed is kept and neither open nor close
            // runs.
            if (CGC.i.mapSettings != null) {
                var missionOverride = missionOverridesOfClosed.Find(x => x.missionName == CGC.i.mapSettings.sceneName);
                if (missionOverride != null) {
                    isClosed = missionOverride.isClosed;
                }

                if (isClosed) {
                    close();
                } else {
                    open();
                }
            }

            base.Awake();
        }

        /// <summary>
        /// Caches the colliders and enables them only for openable gates, replacing whatever open
        /// set during Awake.
        /// </summary>
        private void Start() {
            colliders = GetComponents<Collider>();
            foreach (Collider b in colliders) {
                b.enabled = openable;
            }
        }

        // CustomUpdate ovveride
        public override void CustomUpdate() {
            // A closed gate owned by any cult other than the neutral one opens on its next update.
            if (isClosed && Cult != null && Cult != global::Cult.Cult.NeutralCult()) {
                open();
            }

            base.CustomUpdate();
        }

        // Mouse Hocer Enter ovveride
        public override void OnHoverEnter() {
            // Hover handling reaches the base class only for openable gates.
            if (openable) {
                base.OnHoverEnter();
            }
        }

        // Mouse Hocer Exit ovveride
        public override void OnHoverExit() {
            if (openable) {
                base.OnHoverExit();
            }
        }
    }
}
