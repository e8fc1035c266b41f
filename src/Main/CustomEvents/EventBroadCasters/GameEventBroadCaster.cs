namespace Main.CustomEvents.EventBroadCasters
{
    using System.Collections.Generic;
    using Main.CustomEvents.EventReciverInterfaces;

    /// <summary>
    /// Keeps a list of receivers and passes each broadcast event only to those that implement
    /// IGameEventReceiver for the event's type argument.
    /// </summary>
    public class GameEventBroadCaster
    {
        protected List<IGameEventReceiverBase> m_receivers = new List<IGameEventReceiverBase>();

        public void RegisterReceiver( IGameEventReceiverBase receiver )
        {
            // Duplicates are not checked, so a receiver registered twice gets each event twice;
            // DeRegister removes one entry per call.
            m_receivers.Add( receiver );
        }

        public void DeRegisterReceiver( IGameEventReceiverBase receiver )
        {
            if( m_receivers.Contains( receiver ) )
            {
                m_receivers.Remove( receiver );
            }
        }

        public void BroadcastEvent<EventType>(EventType data) where EventType : GameEvent
        {
            // Registering or deregistering from inside a handler changes the list while it is
            // being enumerated, which makes List throw InvalidOperationException.
            foreach (var receiver in m_receivers)
            {
                // Receivers that do not implement the interface for this exact event type come
                // back as null and are skipped.
                IGameEventReceiver<EventType> eventReceiver = receiver as IGameEventReceiver<EventType>;
                if ( eventReceiver != null )
                {
                    eventReceiver.OnEventReceived( data );
                }
            }
        }
    }
}
