/*
 * Currency game event with one bit per currency outcome and an optional payload that handlers read
 * with GetPayloadAs.
 */
namespace Main.CustomEvents
{
    public class CurrencyEvent : GameEvent
    {
        /// <summary>
        /// Each member is a separate bit from 0 to 18, so several outcomes can be combined in one
        /// event.
        /// </summary>
        [System.Flags]
        public enum eEventInfo
        {
            None = 0,
            AwardStars = 1 << 0,
            RemovedStars = 1 << 1,
            AwardMagic = 1 << 2,
            RemovedMagic = 1 << 3,
            PurchaseFailed = 1 << 4,
            PurchaseConfirmed = 1 << 5,
            RemovedEnergy = 1 << 6,
            BoughtExtraMoves = 1 << 7,
            CancelledExtraMovesPurchase = 1 << 8,
            AwardEnergy = 1 << 9,
            XpGained = 1 << 10,
            PrestigeGained = 1 << 11,
            HadEnoughEnergyForLevel = 1 << 12,
            GetMoreEnergy = 1 << 13,
            NotEnoughStarsForTask = 1 << 14,
            HadEnoughStarsForTask = 1 << 15,
            NotEnoughMagicForUpgrade = 1 << 16,
            HadEnoughMagicForUpgrade = 1 << 17,
            NotEnoughCoins = 1 << 18,
        }

        public eEventInfo CurrencyEventInfo;
        public CurrencyEvent(eEventInfo eInfo)
        {
            CurrencyEventInfo = eInfo;
        }

        public CurrencyEvent(eEventInfo eInfo, object payload)
        {
            CurrencyEventInfo = eInfo;
            EventPayload = payload;
        }

        public bool IsEventType(eEventInfo flag)
        {
            // True when any bit of flag is set; a combined flag matches if even one of its bits is
            // present.
            return (CurrencyEventInfo & (flag)) != 0;
        }
    }
}
