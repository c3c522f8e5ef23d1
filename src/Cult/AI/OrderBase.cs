/*
 * Base for AI orders; it stamps each order with the level time at creation and a priority, while
 * subclasses supply the category and order type.
 */
using UnityEngine;

namespace Cult.AI
{
    abstract class OrderBase : IOrder
    {
        public OrderBase(int priority)
        {
            timestamp = Time.timeSinceLevelLoad;
            this.priority = priority;
        }

        public float timestamp { get; private set; }
        public int priority { get; private set; }

        public abstract OrderCategoryType orderCategory { get; }

        public abstract OrderType orderType { get; }
    }
}
