/*
 * Brings the fallin back to life in another body of its cult. If no target is set, activate picks
 * one among believers hidden from the local player, nearest to the team HQ first. It then puts the
 * fallin into the resurrect state for that target, registers it with the person manager,
 * optionally teleports it and stops its movement. Depending on hasToEnd, it then either completes
 * or moves on to the next job.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Linq;

namespace Cult
{
    public class FallinResurectionJob : Job
    {
        [Required]
        public OnMapObject fallin;
        public OnMapObject inWhomToResurect;
        public bool hasToEnd = true;
        public bool teleportToTargetAfter;
        [Required]
        public GameObject teleportTargetObject;

        public override void activate()
        {
            if (inWhomToResurect == null && fallin != null)
            {
                //find proper resurrection target - dead or disabled person in the player's cult
                List<PersonObject> possibleResurrectionTargets = new List<PersonObject>(fallin.Cult.belivers.FindAll((x) => { return x.IsShownForLocalPlayer == false; }));
                // OrderBy sorts by distance to the HQ and is stable, so Find below returns the
                // nearest candidate; with CanReborn bodies at 10 and 30 units, the one at 10 is
                // chosen.
                possibleResurrectionTargets = possibleResurrectionTargets.OrderBy(x => (fallin.Cult.player.Team.Hq.transform.position - x.transform.position).magnitude).ToList();

                // Any CanReborn body wins over every RebornIfLast body, whatever their distances.
                // The choice is stored in inWhomToResurect, so a later activation reuses it
                // without searching.
                if (possibleResurrectionTargets.Exists(x => x.canHeroRebornInMe == PersonObject.HeroRebirthPriority.CanReborn))
                {
                    inWhomToResurect = possibleResurrectionTargets.Find(x => x.canHeroRebornInMe == PersonObject.HeroRebirthPriority.CanReborn);
                }
                else
                {
                    inWhomToResurect = possibleResurrectionTargets.Find(x => x.canHeroRebornInMe == PersonObject.HeroRebirthPriority.RebornIfLast);
                }                

                // Returning here skips both base.activate and activateNext, so the job neither
                // completes nor passes control on.
                if (inWhomToResurect == null)
                {
                    Debug.LogError("ERROR! No resurection target available!");                    
                    return;
                }
            }

            PersonObject fallinPOBJ = fallin as PersonObject;
            if (fallinPOBJ != null)
            {
                PersonObject targetPOBJ = (PersonObject)inWhomToResurect;
                fallinPOBJ.StopAnimation(EAnimationParameter.Dead);
                fallinPOBJ.StateMachine.ChangeState(new StateMachine.FallinResurrectState(0.0f, targetPOBJ));
                CGC.i.PersonManager.AddPerson(fallinPOBJ);

                if (teleportToTargetAfter && teleportTargetObject != null)
                {
                    CGC.i.PlayersControler.localPlayer.CheatTeleportToLocation(teleportTargetObject.transform.position, fallinPOBJ);
                }
                fallinPOBJ.MovementCommander.Stop();
            }

            if (hasToEnd)
            {
                base.activate();
            }
            else
            {
                activateNext();
            }
        }
    }

}
