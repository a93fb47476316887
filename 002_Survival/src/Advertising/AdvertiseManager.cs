using UnityEngine;

namespace Advertising
{
    public class AdvertiseManager
    {
        /// <summary>
        /// Neither argument is stored or used by this constructor.
        /// </summary>
        public AdvertiseManager(int autopreload = 0
            , string key = "YOUR_AD_SDK_KEY")
        {
        }
    }
}
