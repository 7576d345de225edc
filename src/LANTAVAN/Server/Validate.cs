/*
 * Clamps the stored gift tier into the index range of GIFT_TIERS. With six tiers, a stored tier of
 * 6 or more becomes 5 and is saved through UserAssistant.
 */
namespace LANTAVAN.Server
{
    public class Validate
    {
        public static void User()
        {
            int giftTier = UserAssistant.LocalUser.giftUnlockTier;
            int maxTier = Constants.GIFT_TIERS.Count;

            if (giftTier >= maxTier)
            {
                UserAssistant.SetGiftUnlockTier(maxTier - 1);
            }
        }
    }
}
