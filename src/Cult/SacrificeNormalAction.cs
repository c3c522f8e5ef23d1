/*
 * An action that, after the base checks pass, turns the acting person into faith for its cult. The
 * person's faith release particles play and the person dies.
 */
using UnityEngine;

namespace Cult
{
    public class SacrificeNormalAction : SacrificeAction
    {
        private PersonObject _pObj;

        public SacrificeNormalAction(OnMapObject actingOnMapObject, PossibleActions actionType): base(actingOnMapObject, actionType, 0)
        {
            ActingOnMapObject = actingOnMapObject;
        }

        /// <summary>
        /// The UI shows powerOfAction as the faith gained per unit.
        /// </summary>
        internal override StatisticsData StatisticsData =>
            new StatisticsData{ FaithPerUnit = new StatData(powerOfAction, StatData.EModifier.None) };

        public override bool TryToExecute()
        {
            if(base.TryToExecute())
            {
                _pObj = ActingOnMapObject as PersonObject;
                if(_pObj != null)
                {
                    // The cast truncates: a power of 12.9 gives 12 faith.
                    int val = (int)powerOfAction;
                    ActingOnMapObject.Cult.GatherFaith(val);
                    _pObj.EffectsHandler.SpawnAndDespawnFaithReleaseParticles();
                    _pObj.Die();
                }
                // Returns true once the base execution succeeds, even if the actor is not a
                // PersonObject and nothing happens.
                return true;
            }
            return false;
        }
    }
}
