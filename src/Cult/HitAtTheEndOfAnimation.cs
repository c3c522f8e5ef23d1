/*
 * Removes a prophet's or Eljon's lightning bolt object when the animation state exits or the
 * behaviour is disabled. The PersonObject is found among the animator's parents on state entry and
 * kept, so OnDisable, which gets no animator argument, can still reach it.
 */
using UnityEngine;

namespace Cult
{
    public class HitAtTheEndOfAnimation : StateMachineBehaviour
    {
        PersonObject pObj;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            pObj = animator.GetComponentInParent<PersonObject>();
        }
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PersonObject pObj = animator.GetComponentInParent<PersonObject>();
            // Other person types leave their bolt untouched, as does a person whose bolt is
            // already gone.
            if (pObj.PersonType == EPersonType.Prophet || pObj.PersonType == EPersonType.Eljon)
                if (pObj.ProphetsLightingBolt != null)
                {
                    Destroy(pObj.ProphetsLightingBolt.gameObject);
                }
        }

        private void OnDisable()
        {
            // Stays null until a state has been entered at least once, so disabling before any
            // entry does nothing.
            if(pObj != null)
                if (pObj.PersonType == EPersonType.Prophet || pObj.PersonType == EPersonType.Eljon)
                    if (pObj.ProphetsLightingBolt != null)
                    {
                        Destroy(pObj.ProphetsLightingBolt.gameObject);
                    }
        }

    }
}
