/*
 * Marker for every event receiver; GameEventManager registers receivers through it.
 */
namespace Main.CustomEvents.EventReciverInterfaces
{
	public interface IGameEventReceiverBase
	{
	}
}
