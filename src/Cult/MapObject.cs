/*
 * Holds the state that decides what an object on the map is doing: an ordered strategy and
 * interaction that take precedence over the automatically chosen active ones, plus shortcuts to
 * its movement and target-validation components. Each setter also writes a name string shown as
 * read-only debug data in the inspector. Reading ActiveStrategy has a side effect: it drops an
 * order strategy once it reports finished, handing control back to the active strategy.
 */
using System;
using UnityEngine;
using Cult;
using Sirenix.OdinInspector;

namespace Cult
{
[Serializable]
public class MapObject
{
    #region mutual components

    internal OnMapObject target;
    internal TargetChooser targetChooser;
    internal SpatialAwareness spatialAwareness;
    internal MovementCommander movementCommander;
    #endregion
    #region returners for active Strategy and Interaction
    [ReadOnly]
    [SerializeField]
    [Space]
    [Header("Debug Data")]
    public string _orderStrategyName;
    protected OrderStrategy _orderStrategy;
    #region StrategyOnTop
    protected Strategy _activeStrategy; //getter chooses between
    [ReadOnly]
    [SerializeField]
    public string _activeStrategyName;
    #endregion
    #endregion
    #region InteractionOnTop
    [ReadOnly]
    [SerializeField]
    [Space]
    public string _orderInteractionName;
    protected Interaction _orderInteraction;
    protected Interaction _activeInteraction; //getter chooses between
    [ReadOnly]
    [SerializeField]
    public string _activeInteractionName;
    #endregion

    public virtual Interaction OrderInteraction
    {
        get
        {
            return _orderInteraction;
        }
        set
        {
            _orderInteraction = value;
            _orderInteractionName = value != null ? value.InteractionName : "null";
        }
    }
    /// <summary>
    /// The order interaction wins whenever it is set. The setter ignores null and any value of the
    /// same runtime type as the current one, so the active interaction cannot be cleared here and a
    /// new instance of the same type does not replace the old one.
    /// </summary>
    public virtual Interaction ActiveInteraction
    {
        get
        {
            if(OrderInteraction != null)
            {
                return OrderInteraction;
            }
            return _activeInteraction;
        }
        set
        {
            if(value != null)
            {
                if(_activeInteraction == null || value.GetType() != _activeInteraction.GetType())
                {
                    _activeInteraction = value;
                    _activeInteractionName = _activeInteraction.InteractionName;
                }
            }
        }
    }
    public virtual OrderStrategy OrderStrategy
    {
        get
        {
            return _orderStrategy;
        }
        set
        {
            _orderStrategy = value;
            _orderStrategyName = value != null ? value.GetType().Name : "null";
        }
    }
    public virtual Strategy ActiveStrategy
    {
        get
        {
            // Clearing a finished order here means the next read falls back to _activeStrategy
            // without any separate cleanup call.
            if (OrderStrategy != null && OrderStrategy.IsFinished)
            {
                OrderStrategy = null;
            }
            if(OrderStrategy != null)
            {
                return OrderStrategy;
            }
            return _activeStrategy;
        }
        set
        {
            _activeStrategy = value;
            _activeStrategyName = _activeStrategy != null ? _activeStrategy.GetType().Name : "null";
        }
    }

    public MovementCommander MovementCommander
    {
        get
        {
            return movementCommander;
        }
    }
    /// <summary>
    /// Reads false and ignores writes when there is no movement commander.
    /// </summary>
    public bool IsMovable
    {
        get
        {
            return movementCommander != null && movementCommander.isMovable;
        }
        set
        {
            if (movementCommander != null)
            {
                movementCommander.isMovable = value;
            }
        }
    }
    /// <summary>
    /// Returns the target when targetChooser accepts it, else null; targetChooser must be assigned
    /// before this is called.
    /// </summary>
    public OnMapObject ValidateTarget(OnMapObject myTarget)
    {
        if(targetChooser.ValidateTarget(myTarget))
        {
            return myTarget;
        }
        return null;
    }

}
}
