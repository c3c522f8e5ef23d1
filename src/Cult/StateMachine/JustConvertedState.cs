/*
 * An effect state with no behavior beyond EffectState's own.
 */
namespace Cult.StateMachine
{
    public class JustConvertedState : EffectState{}
}
