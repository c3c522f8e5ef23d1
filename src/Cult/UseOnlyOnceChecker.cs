/*
 * The condition is true on the first check only and false on every later check, so the flow
 * continues at most once.
 */
namespace Cult
{
    public class UseOnlyOnceChecker : CheckerObject
    {
        private bool _usedAlready = false;

        public UseOnlyOnceChecker()
        {
        }

        protected override bool CheckCondition()
        {
            if (_usedAlready) { return false; }
            else
            {
                _usedAlready = true;
                return true;
            }
        }
    }
}
