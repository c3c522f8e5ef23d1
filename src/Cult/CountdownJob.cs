/*
 * Reads its delay as DelayJob does but hands itself and the countdown to the story controller
 * instead of timing the delay.
 */
namespace Cult {
  public class CountdownJob : DelayJob {
    public override void activate() {
      if (thisIsPrototype) {
        base.activate();

        return;
      }

      timeOfDelay = DelayFromDescriptor();
      
      CGC.i.StoryControler.activateAfterTimer = this;
      // The cast truncates, so 7.9 seconds becomes 7.
      CGC.i.StoryControler.countdownTime = (int)timeOfDelay;
    }
  }
}
