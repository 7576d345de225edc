// Stand-in for a rewarded-video ad network: every video shown plays to the end.
using System;
using Ads;
using UnityEngine;

namespace AdNetwork
{
    /// <summary>
    /// Once Init has run, ShowAd raises opened then closed at once and reports Finished; before,
    /// NoneAvailable.
    /// </summary>
    public class RewardedVideoAd : IFullScreenAd
    {
        public event Notification OnAdOpened;
        public event Notification OnAdClosed;

        private string _adId;
        private bool _initialised;

        public void Init(string adId)
        {
            _adId = adId;
            _initialised = true;
        }

        public bool IsAvailable()
        {
            return _initialised;
        }

        public void ShowAd(Action<AdResult> callback = null, bool incentivised = false)
        {
            if (!_initialised)
            {
                callback?.Invoke(AdResult.NoneAvailable);
                return;
            }
            OnAdOpened?.Invoke();
            Debug.Log("RewardedVideoAd: a " + (incentivised ? "rewarded " : "") + "video played (" + _adId + ").");
            OnAdClosed?.Invoke();
            callback?.Invoke(AdResult.Finished);
        }
    }
}
