/*
 * Game event for core game flow; IsEventType is true when any bit of the given flag is set in
 * CoreEventInfo.
 */
namespace Main.CustomEvents
{
    public class CoreEvent : GameEvent
    {
        [System.Flags]
        public enum eEventInfo
        {
            GameStarted = 1 << 0,
            ReturnToMap = 1 << 1,
        }

        public eEventInfo CoreEventInfo;

        public CoreEvent(eEventInfo info)
        {
            CoreEventInfo = info;
        }

        public bool IsEventType(eEventInfo flag)
        {
            return (CoreEventInfo & (flag)) != 0;
        }
    }
}
