/*
 * Declares the ad contracts the game codes against: a banner ad and a full-screen ad, the result
 * and position enums they use, and delegates for audio checks and plain notifications. The
 * Notification delegate types the shown/hidden and opened/closed events.
 */
using System;
using UnityEngine;

namespace Ads
{
    public enum AdResult
    {
        Finished = 0,
        Skipped = 1,
        Failed = 2,
        NoneAvailable = 3
    }

    public enum BannerPos
    {
        Top = 0,
        Bottom = 1
    }

    public delegate bool IsAudioOn();
    public delegate void Notification();
    public delegate void ToggleAudio(bool mute);

    public interface IBannerAd
    {
        event Notification OnBannerShown;
        event Notification OnBannerHidden;

        bool IsAvailable();
        void Init(string adId, bool showOnLoad, BannerPos pos);
        void Show();
        void Hide();
        Rect BannerSize();
    }

    public interface IFullScreenAd
    {
        event Notification OnAdOpened;
        event Notification OnAdClosed;

        bool IsAvailable();
        void Init(string adId);
        /// <summary>
        /// Both parameters are optional; a call that omits them passes a null callback and a
        /// non-incentivised flag.
        /// </summary>
        void ShowAd(Action<AdResult> callback = null, bool incentivised = false);
    }
}
