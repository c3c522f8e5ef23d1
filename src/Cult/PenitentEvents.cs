/*
 * Holds two animation helpers. PersonObjectAnimationControllerStateMachine passes its configured
 * animName to a registered callback when its state exits. PenitentEvents, reached from animation
 * events, spawns a pooled dust effect at the animator's position that goes back to the pool after
 * five seconds.
 */
using Cult;
using UnityEngine;
public class PersonObjectAnimationControllerStateMachine : UnityEngine.StateMachineBehaviour
{
    public delegate void OnAnimationExitDelegate(string animName);
    public string animName;
    public OnAnimationExitDelegate animationExitDelegate;

    /// <summary>
    /// Replaces any earlier callback; it must be set before the state first exits, since
    /// OnStateExit calls it directly.
    /// </summary>
    public void SetOnAnimationExitDelegate(OnAnimationExitDelegate animationExit)
    {
        this.animationExitDelegate = animationExit;
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animationExitDelegate(animName);
    }
}
namespace Cult
{
    public class PenitentEvents : MonoBehaviour
    {
        private PersonObject _pObj;

        public void Play()
        {
            Animator animator = GetComponentInParent<Animator>();
            // With no Animator among the parents, no dust is spawned.
            if (animator != null)
            {
                GameObject dustParticle = GameFlowController.i.PrefabsManager.Particles.DustParticle;

                CGC.i.poolManager.SpawnAndDespawnAfter(dustParticle, animator.transform.position, 5f, default);
            }
        }
        public void Start()
        {
            _pObj = GetComponentInParent<PersonObject>();
        }

        public void AreaSmashHit_Impact() 
        {
        }
    }
}
