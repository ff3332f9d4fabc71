/*
 * Receivers of ObserverList notifications, each given the sender and the event's arguments.
 */
namespace TalvaTix
{
    public interface IObserver<T>
    {
        void HandleEvent(object sender, T args);
    }
}
