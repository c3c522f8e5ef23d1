/*
 * Sums the current threat of the objects listed on a map grid cell, split into the player's own
 * force and enemy threat, and returns one of the two according to countForceNotThreat.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class MapGridCellOnMapObjectThreatScorer : OptionScorerBase<MapGridCell>
    {
        [ApexSerialization] public bool countForceNotThreat;
        
        public override float Score(IAIContext context, MapGridCell cell)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;
            ComputerPlayer cPlayer = nonHumanPlayerContext.ComputerPlayer;

            IList<OnMapObject> objs = cell.mObjs;
            
            float threat = 0;
            float myForce = 0;
            for (int i = 0, count = objs.Count; i < count; i++)
            {
                OnMapObject mObj = objs[i];
                if (cPlayer.Cult == mObj.Cult)
                {
                    // Own objects count even when dead or hidden.
                    myForce += mObj.CurrentThreat(true);
                }
                else if (!mObj.Cult.IsNeutral)
                {
                    // Enemy objects add threat only while alive and not hiding their identity;
                    // neutral ones never count.
                    if (!mObj.IsDead() && !mObj.HasHiddenIdentity)
                        threat += mObj.CurrentThreat(true);
                }
            }

            return countForceNotThreat ? myForce : threat;
        }
    }
}
