/*
 * Records one sighting of a map object: the object, its PersonObject form when it is a person, its
 * collider, a last known position, the time seen and a person type. UpdateObservation refreshes
 * the position, the time and optionally the type while keeping the same object. IsExpired reports
 * when the last refresh is older than the expiry window.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult.AI
{
    [System.Serializable]
    public class OnMapObjectObservation
    {
        /// <summary>
        /// In seconds, compared against Time.timeSinceLevelLoad.
        /// </summary>
        private const int OBSERVATION_EXPIRATION_TIME = 15;

        [ReadOnly, ShowInInspector] public PersonObject PersonObject { get; }

        [HideIf(nameof(HideOmoFieldIf)), ReadOnly, ShowInInspector] public OnMapObject OnMapObject { get; }
        public Collider Collider { get; }

        public Vector3 Position { get; set; }

        public float Timestamp { get; private set; }
        public EPersonType PersonType { get; private set; }

        public OnMapObjectObservation(OnMapObject onMapObject)
        {
            this.OnMapObject = onMapObject;
            // This is null for objects that are not persons, and PersonType then keeps its
            // default.
            this.PersonObject = onMapObject as PersonObject;

            if (PersonObject != null)
            {
                PersonType = PersonObject.PersonType;
            }

            // onMapObject must not be null here, because its transform is read.
            Position = this.OnMapObject.transform.position;
            Collider = this.OnMapObject.GetComponent<Collider>();
            Timestamp = Time.timeSinceLevelLoad;
        }

        /// <summary>
        /// Caches the inspector check so it is computed once; the rule hides the OnMapObject field
        /// when the object is a person, which the PersonObject field already shows.
        /// </summary>
        private bool? _checkedAlready = null;

        private bool HideOmoFieldIf()
        {
            if (_checkedAlready == null)
            {
                _checkedAlready = PersonObject != null;
            }

            return _checkedAlready.Value;
        }

        /// <summary>
        /// For example, an observation stamped at 100 s expires once level time passes 115 s.
        /// </summary>
        public bool IsExpired => Time.timeSinceLevelLoad - Timestamp > OBSERVATION_EXPIRATION_TIME;

        public void UpdateObservation(Vector3 position, float timestamp)
        {
            Position = position;
            Timestamp = timestamp;
        }

        public void UpdateObservation(Vector3 position, float timestamp, EPersonType personType)
        {
            UpdateObservation(position, timestamp);
            PersonType = personType;
        }

        public override string ToString() => $"Observation: {OnMapObject}";
    }
}
