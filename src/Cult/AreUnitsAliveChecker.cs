/*
 * Reports true only while every listed unit exists and is not dead. An empty list counts as true.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace Cult
{
    public class AreUnitsAliveChecker : CheckerObject
    {
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!")]
        public List<OnMapObject> units = new List<OnMapObject>();

        public AreUnitsAliveChecker()
        {
        }

        protected override bool CheckCondition()
        {
            foreach (var unit in units)
            {
                // A missing (null) unit counts the same as a dead one.
                if (unit == null || unit.IsDead())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
