/*
 * Typed event receiver: OnEventReceived gets events of one GameEvent subtype, T.
 */
namespace Main.CustomEvents.EventReciverInterfaces
{
    public interface IGameEventReceiver<T> : IGameEventReceiverBase where T : GameEvent
    {
        void OnEventReceived(T eventData);
    }
}
