/*
 * Marker for every event receiver: GameEventBroadCaster keeps receivers of any event type under it.
 */
namespace Main.CustomEvents.EventReciverInterfaces
{
    public interface IGameEventReceiverBase
    {
    }
}
