/*
 * Generic contract for handling a message of type T.
 */
namespace Apex.Services
{
    public interface IHandleMessage<T>
    {
        void Handle(T message);
    }
}
