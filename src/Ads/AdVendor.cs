/*
 * Holds one shared full-screen video ad in a static field.
 */
namespace Ads
{
    public static class AdVendor
    {
        public static IFullScreenAd Video;
    }
}
