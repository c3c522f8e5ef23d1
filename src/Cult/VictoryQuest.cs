/*
 * Reports the realized and failed states straight from two flags that other code sets. The player
 * passed to isFailed is ignored.
 */
namespace Cult
{
    public class VictoryQuest : Quest
    {
        internal bool canGameBeFinishedNow;
        internal bool shouldGameBeFailed;
        
        public override bool IsRealized()
        {
            return canGameBeFinishedNow;
        }

        public override bool isFailed(Player p)
        {
            return shouldGameBeFailed;
        }
    }
}
