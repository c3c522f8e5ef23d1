/*
 * Counts the AI's people who are executing the chosen order type. It returns the score when that
 * count compares true against the threshold under the chosen operator, and 0 otherwise.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

public sealed class HasPeopleCountExecutingOrder : ContextualScorerBase
{
    #region Variables

    [ApexSerialization]
    public OrderType orderType;
    [ApexSerialization]
    public int threshold ;
    [ApexSerialization]
    public CompareOperator compareOperator;
    #endregion

    #region Scorer

    public override float Score(IAIContext context)
    {
        var computerPlayerContext = (NonHumanPlayerContext) context;
        var comp = computerPlayerContext.ComputerPlayer;
        var count = comp.ExecutingAiOrderPersonCount(orderType);
        // The count is the left operand and the threshold is the right one.
        return CultUtils.IsOperatorTrue(compareOperator, count, threshold) ? score : 0;
    }

    #endregion

}
