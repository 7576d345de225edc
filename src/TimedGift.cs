/*
 * Holds a free gift behind a stored UTC unlock time. ClaimGift raises the tier and sets the next
 * unlock time that tier's minutes from now. It schedules a notification unless the
 * NotificiationsActive pref exists and is not 1. CheckGiftUnlock and GetTimeUntilGiftDisplay read
 * that time.
 */
using System;
using LANTAVAN.Server;
using UnityEngine;

/// <summary>
/// The free gift that unlocks after a wait; each claim moves to the next (longer) tier of Constants.GIFT_TIERS.
/// </summary>
public class TimedGift : MonoBehaviour
{
    public static TimedGift Instance;

    void Awake()
    {
        Instance = this;
    }

    public bool CheckGiftUnlock()
    {
        return DateTime.UtcNow >= UserAssistant.LocalUser.giftUnlockTime;
    }

    public string GetTimeUntilGiftDisplay()
    {
        TimeSpan left = UserAssistant.LocalUser.giftUnlockTime - DateTime.UtcNow;

        if (left < TimeSpan.Zero)
        {
            left = TimeSpan.Zero;
        }

        // Total hours are not wrapped at 24, so 26 h 5 min 3 s left shows "26:05:03", and a passed
        // time shows "00:00:00".
        return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    public void ClaimGift()
    {
        // The tier stops at the last index: with four tiers, a claim at tier 3 stays at 3.
        int tier = Math.Min(UserAssistant.LocalUser.giftUnlockTier + 1, Constants.GIFT_TIERS.Count - 1);

        UserAssistant.SetGiftUnlockTier(tier);
        UserAssistant.SetGiftUnlockTime(DateTime.UtcNow.AddMinutes(Constants.GIFT_TIERS[tier]));

        if (PlayerPrefs.GetInt("NotificiationsActive") == 1 || !PlayerPrefs.HasKey("NotificiationsActive"))
        {
            SetNewNotification();
        }
    }

    public void SetNewNotification()
    {
        NotificationManager.ScheduleLocalNotification(UserAssistant.LocalUser.giftUnlockTime.ToLocalTime(), "Your  free  gift  is  ready!");
    }
}
