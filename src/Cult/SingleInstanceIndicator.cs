/*
 * Base for skill indicators that can be limited to one active instance per subclass. Each subclass
 * backs Count with its own static field, and Activate and Deactivate keep it in step with
 * visibility. CanBeActivated refuses while forceSingleInstance is set and the count is nonzero.
 */
using UnityEngine;

namespace Cult
{
    public abstract class SingleInstanceIndicator : SkillIndicator
    {
        [SerializeField]
        protected bool forceSingleInstance;
        private SphereCollider _collider;
        protected abstract int Count { get; set; }
        protected float HIGHLIGHT_TARGETS_COLLIDER_RADIUS = 300;

        protected SphereCollider Collider
        {
            get
            {
                if (_collider == null)
                {
                    // Looked up once and cached; stays null if the object has no SphereCollider.
                    _collider = GetComponent<SphereCollider>();
                }
                return _collider;
            }
        }

        internal override bool CanBeActivated { get { return !forceSingleInstance || Count == 0; } }

        internal override void Activate(OnMapObject owner)
        {
            base.Activate(owner);
            Count++;
            gameObject.SetActive(true);
        }

        internal override void Deactivate()
        {
            this.gameObject.SetActive(false);
            // Clamped at zero so extra Deactivate calls never leave a negative count.
            Count = Mathf.Max(0, Count - 1);
        }
    }
}
