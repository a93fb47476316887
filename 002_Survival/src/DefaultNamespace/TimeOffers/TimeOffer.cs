using System;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    [Serializable]
    public class TimeOffer
    {
        public enum TimeOfferType
        {
            Once,//при впервые показывает окошко, вторые не будет 
            EveryEvent//каждый раз показывает окошко
        }

        public string ShopUid;
        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration;//время в минутках
        public string StartEvent;
        public TimeOfferType Type;

        /// <summary>
        /// Ticks of local time when the offer was activated; zero marks it as ended after a
        /// purchase.
        /// </summary>
        [HideInInspector]
        public long ActivateTime;
        [HideInInspector]
        public string Icon;

        public long GetRemainingTime()
        {
            // Remaining ticks: 30 minutes after activation with 10 minutes passed leaves 20
            // minutes of ticks; the value goes negative after expiry.
            return Duration * TimeSpan.TicksPerMinute - (DateTime.Now.Ticks - ActivateTime);
        }
    }
}
