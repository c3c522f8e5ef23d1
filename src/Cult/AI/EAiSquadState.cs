namespace Cult.AI
{
    public enum EAiSquadState
    {
        WaitingForFaith,
        NotFull,
        Ready
    }
}
