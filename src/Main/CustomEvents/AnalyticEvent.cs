/*
 * Analytics game event with one flag per event kind and an optional payload; IsEventType tests
 * whether any bit of the given flag is set.
 */
namespace Main.CustomEvents
{
    public class AnalyticEvent : GameEvent
    {
        [System.Flags]
        public enum eAnalyticEvent
        {
            None = 0,
            LevelStarted = 1 << 0,
            LevelWon = 1 << 1,
            LevelLost = 1 << 2,
            UpgradePurchased = 1 << 3,
            CollectedAllMana = 1 << 4,
            StartedGameFromPushNotification = 1 << 5,
        }

        eAnalyticEvent AnalyticEventType = eAnalyticEvent.None;

        public AnalyticEvent(eAnalyticEvent analyticEvent)
        {
            AnalyticEventType = analyticEvent;
        }

        public AnalyticEvent(eAnalyticEvent analyticEvent, object payload) : this(analyticEvent)
        {
            EventPayload = payload;
        }

        public bool IsEventType(eAnalyticEvent flag)
        {
            // Example: an event of type LevelLost matches LevelWon|LevelLost; testing with None is
            // always false.
            return (AnalyticEventType & (flag)) != 0;
        }

        public override string ToString()
        {
            return AnalyticEventType.ToString();
        }
    }
}
