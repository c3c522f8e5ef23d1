/*
 * Picks random special idle animations and provides animation event hooks that attach props. While
 * enabled, it is registered in its PersonObject's list of updateable behaviours. Each CustomUpdate
 * waits for the interval plus a random extra, then writes a new random value from 0 to 100 to all
 * of the person's animators. The instantiate methods put a new copy of a prop under its place
 * object with its local transform reset.
 */
using UnityEngine;

namespace Cult
{
    public class SpecialIdleBehaviour : MonoBehaviour, IUpdateable
    {
        public GameObject objectCiggarette;
        public GameObject cigarettePlace;
        [Space(10)]
        public GameObject objectPuking;
        public GameObject pukingPlace;
        [Space(10)]
        public GameObject objectPissing;
        public GameObject pissingPlace;
        [Space(10)]
        public GameObject objectDrinking;
        public GameObject drinkingPlace;
        public float timeInterval = 1;
        int _randomAnimatorValue;
        float _lastTime;
        private PersonObject _personObject;

        /// <summary>
        /// Found among the parents on first use and cached; when none exists it stays null and the
        /// search repeats on each access.
        /// </summary>
        private PersonObject PersonObject
        {
            get
            {
                if(_personObject == null)
                {
                    _personObject = GetComponentInParent<PersonObject>();
                }
                return _personObject;
            }
        }

        private void OnEnable()
        {
            if (PersonObject != null)
            {
                PersonObject.AddUpdateableBehaviour(this);
            }
        }

        /// <summary>
        /// Pairs with the registration in OnEnable, so a disabled behaviour gets no CustomUpdate
        /// calls.
        /// </summary>
        private void OnDisable()
        {
            if (PersonObject != null)
            {
                PersonObject.RemoveUpdateableBehaviour(this);
            }
        }

        public void instantiateCiggarette()
        {
            // Created at the origin, then parented and reset, so the prop sits exactly at the
            // place object.
            GameObject newCiggarette = Instantiate(objectCiggarette, Vector3.zero, Quaternion.identity);
            newCiggarette.transform.SetParent(cigarettePlace.transform);
            ResetPosition(newCiggarette);
        }
        public void instantiatePuking()
        {
            GameObject newPuking = Instantiate(objectPuking, Vector3.zero, Quaternion.identity);
            newPuking.transform.SetParent(pukingPlace.transform);
            ResetPosition(newPuking);
        }
        public void instantiatePissing()
        {
            GameObject newPissing = Instantiate(objectPissing, Vector3.zero, Quaternion.identity);
            newPissing.transform.SetParent(pissingPlace.transform);
            ResetPosition(newPissing);
        }
        public void instantiateDrinking()
        {
            GameObject newDrinking = Instantiate(objectDrinking, Vector3.zero, Quaternion.identity);
            newDrinking.transform.SetParent(drinkingPlace.transform);
            ResetPosition(newDrinking);
        }
        /// <summary>
        /// Local scale one lets the prop take on the place object's scale.
        /// </summary>
        internal void ResetPosition(GameObject obj)
        {
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            obj.transform.localScale = Vector3.one;
        }

        public void CustomUpdate()
        {
            // Random.value is drawn again on every call, so with timeInterval 1 each check
            // compares the elapsed time against a fresh threshold between 1 and 2 seconds.
            if (CGC.time - _lastTime >= timeInterval + Random.value)
            {
                _lastTime = CGC.time;

                // The integer Range excludes its maximum, so values run from 0 to 100 inclusive.
                _randomAnimatorValue = Random.Range(0, 101);

                if (PersonObject != null)
                {
                    PersonObject.SetIntInAllAnimators(EAnimationParameter.RandomSpecialIdleParameter, _randomAnimatorValue);
                }
            }
        }
    }
}
