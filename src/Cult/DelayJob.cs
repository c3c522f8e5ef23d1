/*
 * Finishes the job after a delay taken from its flow descriptor. Prototypes just run base
 * activation. Otherwise activation stores the delay and start time, and Update calls jobFinished
 * once that many seconds have passed.
 */
using System.Globalization;
using UnityEngine;

namespace Cult {
  public class DelayJob : JobWithEnd {
    public float timeOfDelay;
    private bool _timerActive;
    private float _initialTime;

    public override void activate() {
      if (thisIsPrototype) {
        base.activate();

        return;
      }

      timeOfDelay = DelayFromDescriptor();
      
      _timerActive = true;
      _initialTime = CGC.time;
    }

    private void Update() {
      if (_timerActive && CGC.time - _initialTime >= timeOfDelay) {
        _timerActive = false;
        jobFinished();
      }
    }
    
    /// <summary>
    /// The text is parsed with the invariant culture, so "2.5" means 2.5 seconds in any locale, and
    /// non-numeric text throws a FormatException. With no flow description, the delay is 1 second.
    /// </summary>
    protected float DelayFromDescriptor() {
      if (descriptorOfThisObject.fromFlowDescription != null) {
        return float.Parse(descriptorOfThisObject.fromFlowDescription.Description, CultureInfo.InvariantCulture);
      }

      return 1;
    }
  }
}
