/*
 * Holds one native ad. JsonUtility fills the four serialized string fields from the SDK's JSON,
 * and they are exposed read-only. Id, Timestamp, Clicked, Visible and Texture are auto-properties
 * that JsonUtility does not serialize; other code sets them after parsing. Test yields canned
 * sample ads in rotation, and Dispose frees the decoded image. NativeAdvertiseDataList wraps an
 * array so JsonUtility, which needs an object at the top level, can parse a list.
 */
using System;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    [Serializable]
    public class NativeAdvertiseData
    {
        [SerializeField] private string title;
        [SerializeField] private string description;
        [SerializeField] private string image;
        [SerializeField] private string icon;
        /// <summary>
        /// Shared counter for Test across all instances; it only grows.
        /// </summary>
        private static int current;

        public int Id { get; set; }
        public long Timestamp { get; set; }

        public bool Clicked { get; set; }
        public bool Visible { get; set; }

        public Texture2D Texture { get; set; }

        public string Title
        {
            get { return title; }
        }

        public string Description
        {
            get { return description; }
        }

        public string Image
        {
            get { return image; }
        }

        public string Icon
        {
            get { return icon; }
        }

        public static NativeAdvertiseData Test()
        {
            // Cycles 0, 1, 2, so successive calls return Ids 0, 1, 2, 0. Index 2 falls into the
            // index != 1 branch below, and index 1 reaches the last return.
            var index = (current++) % 3;
            if (index == 0) return new NativeAdvertiseData
            {
                Id = 0,
                title = "Fast Cleaner",
                description = "Fast Cleaner - Speed Booster",
                image = "http://dev.promo.example/temp/Native/promo_1.jpeg",
                icon = "https://appnext.hs.llnwd.net/banner/790QysgGxEVCZ9t_square.png",

            };
            if (index != 1) return new NativeAdvertiseData
            {
                Id = 2,
                title = "Evolution: Heroes of Utopia",
                description = "This app will complete your collection!",
                image = "http://dev.promo.example/temp/Native/promo_3.jpg",
                icon = "http://dev.promo.example/temp/Native/promo_3.jpg"
            };
            return new NativeAdvertiseData
            {
                Id = 1,
                title = "GORDON RAMSAY DASH",
                description = "Looking for your cool new app? Download me now.",
                image = "http://dev.promo.example/temp/Native/promo_2.jpg",
                icon = "http://dev.promo.example/temp/Native/promo_2.jpg"
            };
        }

        public void Dispose()
        {
            if (Texture == null) return;
            // Destroying the texture frees its native memory. Texture is nulled so a second
            // Dispose returns early, and UnloadUnusedAssets asks Unity to release whatever is now
            // unreferenced.
            UnityEngine.Object.Destroy(Texture);
            Texture = null;
            Resources.UnloadUnusedAssets();
        }
    }

    [Serializable]
    public class NativeAdvertiseDataList
    {
        /// <summary>
        /// The field name must match the JSON key List; NativeAdvertisingTest wraps raw arrays as
        /// {"List": ...} to fit.
        /// </summary>
        public NativeAdvertiseData[] List;
    }
}
