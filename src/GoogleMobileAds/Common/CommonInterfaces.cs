/*
 * Internal contracts between the public ads API and per-platform clients. Banner and interstitial
 * clients are created for an ad unit, loaded with an AdRequest, shown and destroyed. The listener
 * interfaces let a client fire ad lifecycle events and purchase callbacks back to the listener.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IAdListener
    {
        void FireAdLoaded();
        void FireAdFailedToLoad(string message);
        void FireAdOpened();
        void FireAdClosing();
        void FireAdClosed();
        void FireAdLeftApplication();
    }

    internal interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        void LoadAd(AdRequest request);
        void ShowBannerView();
        void HideBannerView();
        void DestroyBannerView();
    }

    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);
        void LoadAd(AdRequest request);
        bool IsLoaded();
        void ShowInterstitial();
        void DestroyInterstitial();
        /// <summary>
        /// Takes the purchase listener together with an Android public key string, the same kind of
        /// value IInAppPurchaseHandler exposes.
        /// </summary>
        void SetInAppPurchaseParams(IInAppPurchaseListener listener, string androidPublicKey);
    }

    internal interface IInAppPurchaseListener
    {
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);
        /// <summary>
        /// Returns the listener's verdict on whether a SKU is a valid purchase.
        /// </summary>
        bool FireIsValidPurchase(string sku);
    }
}
