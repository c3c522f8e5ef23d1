/*
 * The quest is realized once the inherited timer reaches timeAmount.
 */
namespace Cult
{
    public class TimeStampQuest : Quest
    {
        public override bool IsRealized()
        {
            return timer >= timeAmount;
        }
    }
}
