/*
 * Picks a random fight animation number and writes it to the Fight_Number parameter of every
 * animator on the parent PersonObject.
 */
using UnityEngine;

namespace Cult{
    public class FightRandomization : MonoBehaviour
    {
        public int min = 1;
        public int max = 5;
        private PersonObject _personObject;

        private PersonObject PersonObject
        {
            get
            {
                if (_personObject == null)
                    _personObject = GetComponentInParent<PersonObject>();
                return _personObject;
            }
        }
        void Randomize() {

            // Unity's integer Random.Range never returns max, so the defaults of 1 and 5 give a
            // number from 1 to 4.
            int a = Random.Range(min, max);

            if(PersonObject != null)
                PersonObject.SetIntInAllAnimators(EAnimationParameter.Fight_Number, a);
        }
    }
}
