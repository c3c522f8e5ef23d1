/*
 * An Apex AI action that keeps the computer player's flash point list in step with the scene, then
 * destroys flash points that a nearby, stronger squad has reached. Each run first adds any
 * FlashPoint found in the scene that the list lacks, then prunes entries Unity reports as
 * destroyed. Next it tests every squad against every remaining point by distance and threat. The
 * list lives on the ComputerPlayer, so it persists between runs and other AI code reads the same
 * instance.
 */
using System;
using System.Collections.Generic;
using Apex.AI;
using UnityEngine;

namespace Cult.AI
{
    public class AnalyzeFlashPoints : Apex.AI.ActionBase
    {
        static Predicate<FlashPoint> agf;

        public AnalyzeFlashPoints() {}
        
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext ctx = (NonHumanPlayerContext)context;
            List<FlashPoint> flashPointsIDK = ctx.ComputerPlayer.flashPoints;
            FlashPoint[] flashPointsLOL = UnityEngine.Object.FindObjectsOfType<FlashPoint>();
            foreach (var flashA in flashPointsLOL)
            {
                if (!flashPointsIDK.Contains(flashA))
                {
                    flashPointsIDK.Add(flashA);
                }
            }
            // Unity's overloaded equality makes destroyed components compare equal to null, so
            // points destroyed by an earlier run are dropped here.
            flashPointsIDK.RemoveAll(x => x == null);
            
            for (int i = 0; i < flashPointsIDK.Count; i++)
            {
                var flash = flashPointsIDK[i];
                foreach(var squad in ctx.ComputerPlayer.Squads)
                {
                    // 2500 is a squared distance, so a squad counts as near within 50 units;
                    // comparing sqrMagnitude avoids a square root.
                    if ((squad.MassCenter - flash.transform.position).sqrMagnitude < 2500f
                        && squad.CurrentThreat() > flash.Threat)
                    {
                        // Destroy removes only the FlashPoint component, not its GameObject, and
                        // takes effect at frame end, so the entry stays in the list until a later
                        // run prunes it.
                        UnityEngine.Object.Destroy(flash);
                    }
                }
            }
        }
    }
}
