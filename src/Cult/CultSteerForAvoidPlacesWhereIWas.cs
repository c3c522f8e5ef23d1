/*
 * Steering behavior that pushes a unit away from the places it recently occupied. Every 0.2
 * seconds of CGC.time it appends the current position to a short history and drops the oldest
 * entry once more than numberOfSamplesToGather are held. Each steering call turns that history
 * into an acceleration: a weighted push away from each old position, plus a strong extra push
 * wherever the recorded path bent back on itself. For half a second after MovementCommander sets a
 * destination the history is wiped, and no push is given while the path destination is in range.
 */
using UnityEngine;
using Apex.WorldGeometry;
using Apex.Units;
using Apex.Services;
using Apex.Steering.Components;
using Apex.Steering;
using Apex;
using Boo.Lang;

namespace Cult
{
    [ApexComponent("Steering")]
    [RequireComponent(typeof(SteeringScanner))]
    [AddComponentMenu("Apex/Unit/Navigation/Steering/Cult Steer for avoid Places", 1031)]
    public class CultSteerForAvoidPlacesWhereIWas : ArrivalBase
    {
        public float lastSampleTaken;
        const float SAMPLES_INTERVAL = 0.2f;
        const float MINIMUM_DISTANCE_TO_CONSIDER = 0.2f;
        private MovementCommander _movementCommander;
        void Awake()
        {
            _movementCommander = this.GetComponent<MovementCommander>();
        }
        List<Vector3> lastPostions = new List<Vector3>();
        public int numberOfSamplesToGather = 5;
        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            // Early returns also skip sampling, so the history only grows while the unit is
            // actually travelling.
            if(CGC.time- _movementCommander.lastTimeDestinationSet < 0.5f)
            {
                lastPostions.Clear();
                return;
            }
            if (_movementCommander.IsPathDestinationInRange)
            {
                return;

            }
            Vector3 avoid = Vector3.zero;

            // Entries are appended and trimmed from index 0, so index 0 is the oldest sample.
            int numberOfSamples = numberOfSamplesToGather> lastPostions.Count? lastPostions.Count : numberOfSamplesToGather;
            for (int i = 0; i < numberOfSamples; i++)
            {
                

                var newVect = (this.transform.position - lastPostions[i]);
                if(newVect.sqrMagnitude > MINIMUM_DISTANCE_TO_CONSIDER)
                {
                    // Older samples weigh more: with 5 samples the weights run 5, 4, 3, 2, 1 from
                    // oldest to newest. Samples within squared distance 0.2 (about 0.45 units) are
                    // skipped.
                    avoid += newVect.normalized * (numberOfSamplesToGather - i);
                    if(i > 1)
                    {
                        var lastTestedFirst = newVect;
                        var lastTestedSecond = lastPostions[i - 1] - lastPostions[i];
                        Vector3 last = lastTestedFirst + lastTestedSecond;
                        float testedMagnitude = last.sqrMagnitude;

                        // The sum is shorter than the difference exactly when the two vectors have
                        // a negative dot product, meaning the path turned back at sample i.
                        // Dividing by the squared length gives a push of magnitude 100/|last|, so
                        // sharper reversals push harder.
                        if (testedMagnitude < (lastTestedFirst - lastTestedSecond).sqrMagnitude)
                        {
                            if(testedMagnitude == 0)
                            {
                                // An exact reversal sums to zero, so a horizontal perpendicular is
                                // used instead.
                                last = Vector3.Cross(lastTestedFirst, Vector3.up);
                            }
                           avoid += (last/last.sqrMagnitude)*100;
                        }
                    }
                    
                }
                
            }
            output.desiredAcceleration = avoid / numberOfSamplesToGather;
      
            
                // Sampling runs after the push is computed, so a sample taken now is first used on
                // the next call.
                if ((CGC.time - lastSampleTaken) > SAMPLES_INTERVAL)
            {
                lastSampleTaken = CGC.time;
                lastPostions.Add(this.transform.position);
                if (lastPostions.Count > numberOfSamplesToGather)
                {
                    lastPostions.RemoveAt(0);
                }
            }
            

        }


    }
}
