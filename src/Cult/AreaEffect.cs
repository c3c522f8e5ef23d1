/*
 * Base class for pooled area effects. Initialize stores duration, scale, power and caster. Setting
 * Duration reconfigures child particle systems that are not yet playing: they loop when the effect
 * is infinite and otherwise take the duration. StartEffecting scales the object and, unless the
 * effect is infinite, starts a timer that calls OnAreaEffectDestroy and then returns the object to
 * the pool. Disabling the object cancels the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class AreaEffect:MonoBehaviour
    {
        [FormerlySerializedAs("isInifinite")]
        [SerializeField] protected bool _isInfinite;
        /// <summary>
        /// Throttle values that subclasses may use; ConvertStandingAreaEffect runs its Update at
        /// most once per howOftenToDo seconds.
        /// </summary>
        public float howOftenToDo;
        public float lasttime;

        [SerializeField] private float _duration;
        protected float _power;
        protected float _scale;
        protected PersonObject _caster;
        protected List<OnMapObject> _objectsToAffect = new List<OnMapObject>();
        private Coroutine _dieIn;
        protected float Duration
        {
            get => _duration;
            private set
            {
                _duration = value;
                ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

                foreach (var particle in particles)
                {
                    var main = particle.main;
                    // Only stopped systems are changed, because Unity rejects changing the
                    // duration of a playing system.
                    if (particle.isPlaying == false)
                    { 
                        if (_isInfinite)
                        {
                            main.loop = true;
                        }
                        else
                        {
                            main.duration = _duration;
                        }
                    }
                }
            }
        }

        public void Initialize(float actionTime, float scaleOfAction, float powerOfAction, PersonObject caster, bool isInfinite = false)
        {
            // Must be set before Duration, because the Duration setter reads _isInfinite.
            _isInfinite = isInfinite;
            Duration = actionTime;
            _scale = scaleOfAction;
            _power = powerOfAction;
            _caster = caster;
        }

        protected void AddAffectedObject(OnMapObject affectedObject)
        {
            if (!_objectsToAffect.Contains(affectedObject))
            {
                _objectsToAffect.Add(affectedObject);
            }
        }

        protected void RemoveAffectedObject(OnMapObject affectedObject)
        {
            if (_objectsToAffect.Contains(affectedObject))
            {
                _objectsToAffect.Remove(affectedObject);
            }
        }

        public virtual void OnAreaEffectDestroy()
        {
        }

        public virtual void StartEffecting()
        {
            transform.localScale = Vector3.one * _scale;
            if (!_isInfinite)
            {
                // A repeated StartEffecting cancels the earlier countdown and starts a new one.
                if (_dieIn != null)
                {
                    StopCoroutine(_dieIn);
                }

                _dieIn = StartCoroutine(DieIn(Duration));
            }
        }

        private IEnumerator DieIn(float time)
        {
            yield return new WaitForSeconds(time);
            OnAreaEffectDestroy();
            Die();
            _dieIn = null;
        }

        public void Die()
        {
            CGC.i.poolManager.Despawn(gameObject, 0);
        }

        private void OnDisable()
        {
            // The handle is cleared so a pooled reuse starts without a stale coroutine reference.
            if (_dieIn != null)
            {
                StopCoroutine(_dieIn);
            }
            _dieIn = null;
        }
    }
}
