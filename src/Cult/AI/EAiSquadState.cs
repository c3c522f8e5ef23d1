/*
 * States of an AI squad: not yet full, waiting for faith, or ready.
 */
namespace Cult.AI
{
    public enum EAiSquadState
    {
        NotFull,
        WaitingForFaith,
        Ready
    }
}
