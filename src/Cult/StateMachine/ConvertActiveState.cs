/*
 * Active state that tries one conversion of the targeted person on entry. The attempt needs a
 * person target and enough faith in the converter. The converter's faith is spent only when the
 * conversion succeeds and ShouldUseFaithToConvert says faith applies to this target.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class ConvertActiveState:ActiveState
    {
        public ConvertActiveState()
        {

        }

        internal override float ActivationTime
        {
            get { return StateTimes.ConvertStateActive; }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // Targets that are not persons yield null and nothing happens.
            PersonObject other = actingPersonObject.Target as PersonObject;

            if (other != null)
            {
                if (CanConvert(other))
                {
                    Convert(other);
                }
            }
        }

        private bool CanConvert(PersonObject convertTarget)
        {
            return actingPersonObject.HasEnoughFaithToConvert(convertTarget);
        }

        /// <summary>
        /// Restricts only when auto-convert is on and the game-mechanics flag is set; then the
        /// target's bound point must belong to the neutral cult or the converter's own.
        /// </summary>
        private bool ConvertOnlyOnOwnTerritory(PersonObject convertTarget)
        {
            bool ok = true;
            bool automated = actingPersonObject.actionSettings.AutoConvertOn;
            bool gameMech = GameFlowController.i.GameMechanicsParameters.gameMechanics.DISABLEconvertingOnEnemysTerritory;
            if (automated && gameMech)
            {
                try
                {
                    Cult cultOnPersonPosition = convertTarget.currentBoundPoint.Cult;
                    ok = cultOnPersonPosition == Cult.NeutralCult() || cultOnPersonPosition == actingPersonObject.Cult;
                }
                catch
                {
                    // Any exception while reading the bound point's cult, such as a missing bound
                    // point, counts as not allowed.
                    ok = false;
                }
            }

            return ok;
        }

        private void Convert(PersonObject convertTarget)
        {
            PersonObject converter = actingPersonObject;
            
            // The same value is offered to TryConvert and, on success, deducted from the
            // converter's faith.
            int possibleValue = converter.ConversionValue;
            bool shouldUseFaith = converter.ShouldUseFaithToConvert(convertTarget);
            bool conversionSucceed = convertTarget.TryConvert(converter.Cult, possibleValue, converter);

            if (conversionSucceed &&
                shouldUseFaith)
            {
                converter.UseOwnFaith(possibleValue);
            }
        }
    }
}
