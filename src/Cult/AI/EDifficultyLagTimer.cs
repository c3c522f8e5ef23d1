/*
 * Declares a single timer kind, ProphetResurrection.
 */
namespace Cult.AI
{
    public enum EDifficultyLagTimer
    {
        ProphetResurrection
    }
}
