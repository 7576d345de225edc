/*
 * Target platforms. iOS and Android carry different numbers in the two enums, so convert between
 * them by name.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatform
    {
        None = 0,
        iOS = 1,
        Android = 2
    }

    public enum GAPlatformSignUp
    {
        iOS = 0,
        Android = 1
    }
}
