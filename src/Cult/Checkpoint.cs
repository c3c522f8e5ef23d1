/*
 * A checkpoint building that keeps its cult's checkpoint list and its animator in step with
 * ownership. It starts in the neutral animation, and after each conversion it switches the
 * animator between the conquered and neutral states.
 */
using UnityEngine;

namespace Cult
{
    public class Checkpoint : Building
    {
        private Animator animator;
        private bool opened;
        protected override void Start()
        {
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.CheckPoint;
            
            animator = GetComponentInChildren<Animator>();
            
            // Random.Range with integers excludes the upper bound, so the animation number is 1, 2
            // or 3.
            animator.SetInteger("AnimationNumber", Random.Range(1,4));
            animator.SetBool("isNeutral", true);
            
            base.Start();
        }

        protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy,bool visualizationAndAchievements)
        {
            // Removing before and adding after the base call moves the checkpoint from the old
            // cult's list to the new one, because the base conversion changes Cult.
            Cult.RemoveCheckpoint(this);
            base.FinishConverting(newCult, newFaithValue, changeStrategy, visualizationAndAchievements);
            Cult.AddCheckpoint(this);
            if(animator != null)
            {
                if (Cult != Cult.NeutralCult())
                {
                    animator.SetBool("isNeutral", false);
                    animator.SetBool("Conquered", true);
                    animator.SetInteger("AnimationNumber", Random.Range(1, 4));
                }
                else
                {
                    animator.SetBool("isNeutral", true);
                    animator.SetBool("Conquered", false);
                    animator.SetInteger("AnimationNumber", Random.Range(1, 4));
                }
            }
        }
    }
}
