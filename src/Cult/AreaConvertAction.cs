/*
 * Area conversion skill for a person. Nearby convertible neutral units are counted as autocast
 * targets, and autocast range is checked with squared distances. On execution the actor enters a
 * sermon state. Particles show only on units the actor's cult can convert, and the shown
 * statistics carry powerOfAction as Charisma.
 */
using System.Collections.Generic;

namespace Cult{
    public class AreaConvertAction : AreaSkillAction{
        public AreaConvertAction() {
            // The lambda reads ActingOnMapObject each time it runs, so with this constructor that
            // property must be set before particles are evaluated.
            _shouldShowParticles = unit => unit.CanBeingConverted(ActingOnMapObject.Cult);
        }

        public AreaConvertAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType)
        {
            _shouldShowParticles = unit => unit.CanBeingConverted(ActingOnMapObject.Cult);
        }

        internal override StatisticsData StatisticsData {
            get {
                StatisticsData statisticsData = base.StatisticsData;
                statisticsData.Charisma = new StatData(powerOfAction, StatData.EModifier.None);
                return statisticsData;
            }
        }

        protected override StatData StrengthData => null;

        protected override bool IsCloseEnoughForAutoCasting (PersonObject pObj, OnMapObject posObj)
        {
            float squaredDistance = (pObj.transform.position - posObj.transform.position).sqrMagnitude;
            // Comparing squared values avoids a square root: with scaleOfAction 4 the limit is 16,
            // so an offset of (3, 0, 2), squared length 13, counts as close enough.
            return squaredDistance <= (scaleOfAction * scaleOfAction);
        }

        private bool PossibleConvertTarget(OnMapObject actingObject, OnMapObject mapObject)
        {
            // Same-cult objects and buildings are rejected first; after that only neutral-cult
            // objects whose descriptor allows Convert while neutral qualify, so units of other
            // cults return false.
            if (mapObject.Cult == actingObject.Cult || mapObject is Building) {
                return false;
            }

            if (mapObject.Cult == Cult.NeutralCult() &&
                mapObject.DescriptorOfThisObject.WhatCanBeDoneToMeIfImNeutral.Contains(Interaction.Interactions.Convert)) {
                return true;
            }

            return false;
        }

        public override float ComputeAutocastFactor(PersonObject actingObject, List<OnMapObject> enemies, List<OnMapObject> allies, List<OnMapObject> surroundingObjects)
        {
            // The caller's enemies list is changed in place: nulls and buildings are dropped, then
            // convertible neutral surroundings are appended before the base scores the list.
            enemies.RemoveAll(x => x == null || x is Building);

            foreach (var surroundingObject in surroundingObjects) {
                 if (PossibleConvertTarget(actingObject, surroundingObject)) {
                     enemies.Add(surroundingObject);
                 }
            }

            return base.ComputeAutocastFactor(actingObject, enemies, allies, surroundingObjects);
        }

        /// <summary>
        /// Both branches hand false to the base, so the base never sees this action as cancelled.
        /// </summary>
        internal override void UnActivateAction(bool wasCancelled = true) {
            if (wasCancelled) {
                base.UnActivateAction(false);
            } else {
                base.UnActivateAction(wasCancelled);
            }
        }

        public override bool TryToExecute ()
        {
            if (base.TryToExecute()) {
                PersonObject actingPerson = ActingOnMapObject as PersonObject;
                actingPerson.StateMachine.ChangeState(new SermonActionState(this));
                UnActivateAction(false);
                return true;
            }
            return false;
        }
    }
}
