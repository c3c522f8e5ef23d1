/*
 * After base activation, calls cancelQuest on each non-null quest in array order.
 */
namespace Cult {
  public class CancelQuestJob : Job {
    public Quest[] questsToCancel;

    public override void activate() {
      base.activate();
      for (int i = 0; i < questsToCancel.Length; i++) {
        if (questsToCancel[i] != null) {
          questsToCancel[i].cancelQuest();
        }
      }
    }
  }
}
