/*
 * Bit flags combined into the int passed to the controller's constructor.
 */
namespace Advertising.Enums
{
    public static class AutoPreload
    {
        public static readonly int Interstitial = 1 << 0;
        public static readonly int Video        = 1 << 1;
    }
}
