/*
 * An order carrying the caller's priority, categorised as defensive and asking for a retreat to
 * base.
 */
using UnityEngine;

namespace Cult.AI
{
    sealed class RetreatToBaseOrder : OrderBase
    {
        public RetreatToBaseOrder(int priority) : base(priority)
        {}

        public override OrderCategoryType orderCategory => OrderCategoryType.Defensive;

        public override OrderType orderType => OrderType.RetreatToBase;
    }
}
