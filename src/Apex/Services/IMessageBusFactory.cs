/*
 * Factory contract that creates a message bus.
 */
namespace Apex.Services
{
    public interface IMessageBusFactory
    {
        IMessageBus CreateMessageBus();
    }
}
