/*
 * Lists the two ad kinds the game tells apart: interstitial, video.
 */
namespace Advertising.Enums
{
    public enum AdvertiseType
    {
        Interstitital,
        Video
    }
}
