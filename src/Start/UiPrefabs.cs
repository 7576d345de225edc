/*
 * Register builds each prefab through Make. Make creates an asset root, adds the state component,
 * runs the optional setup and calls Build.Fill. It then turns each caption string into a Text
 * label or a wired button and registers the root under its name. Make returns the state, so
 * Register can then use Under to move pieces into the panel that holds them and Hide to deactivate
 * what starts off. Part resolves the first segment of a caption path among the root's direct
 * children, so that part must already exist when the caption is read.
 */
using System;
using UnityEngine;

/// <summary>
/// The Resources prefabs UIManager opens by name: each an asset root with its state script, blanks for
/// its serialized parts, the panels the script switches set as it expects them when it opens, the
/// static captions a player would see and the buttons a player presses.
/// </summary>
public static class UiPrefabs
{
    public static void Register()
    {
        // The label caption comes before the wire caption of the same child, so Part finds the
        // PlayLabel Text and wires PlayGame on it rather than making a second child.
        Make<LandingState>("LandingState", null, "BestLabel=BEST", "LastLabel=LAST", "PlayLabel=TAP  TO  PLAY", "PlayLabel>PlayGame",
            "StoreButton>OpenCharacterStore", "LeaderboardsButton>OpenLeaderboards", "OptionsButton>OpenOptionsPopUp", "AchievementsButton>OpenTutorial");

        CharacterPurchaseState store = Make<CharacterPurchaseState>("CharacterPurchaseState", null, "Title=CHARACTERS",
            "purchaseButton/Label=BUY", "equipButton/Label=SELECT", "giftActive/Label=UNLOCK  RANDOM  100",
            "giftInactive/Label=100  COINS  TO  UNLOCK", "removeAdsText/Label=+  NO  ADS", "purchaseButton>PurchaseCharacter",
            "equipButton>SelectCharacter", "giftButton>UnlockWithGift", "CloseButton>CloseSelectCharacter");
        // Moving giftButton under giftActive and then hiding giftActive deactivates the button
        // too, since Unity treats the children of an inactive object as inactive in the hierarchy.
        Under(store.giftActive, store.giftButton);
        Hide(store.giftActive);

        // setup puts the separate GiftCoins prefab in coinObject before Build.Fill runs.
        GiftOpenState gift = Make<GiftOpenState>("GiftOpenState", s => s.coinObject = CoinPrefab(), "okButton/Label=OK", "okButton>ProcessReward",
            "notificationSlider>ToggleNotificationSlider");
        Under(gift.notificationSlider, gift.notificationText);
        Hide(gift.notificationSlider, gift.randomPresent, gift.coinPresent);

        OptionsPopUpState options = Make<OptionsPopUpState>("OptionsPopUpState", null, "Title=OPTIONS", "SoundLabel=SOUND", "MusicLabel=MUSIC",
            "SoundLabel>ToggleSoundSetting", "MusicLabel>ToggleMusicSetting", "RestoreButton>RestorePurchases", "TutorialButton>GameService",
            "CloseButton>CloseOptionsPress");
        Hide(options.soundOff, options.musicOff);

        Make<TutorialPopUpState>("TutorialPopUpState", null, "Title=HOW  TO  PLAY", "Body=SWIPE  OR  TAP  TO  HOP  ALONG  THE  HIDDEN  PATH",
            "CloseButton>ClosePopup");
        Make<QuitGamePopUpState>("QuitGamePopUpState", null, "Title=QUIT  GAME?", "QuitButton>QuitGame", "CloseButton>Close");
        Make<PurchaseUnavailablePopUp>("PurchaseUnavailablePopUp", null, "Title=PURCHASE  UNAVAILABLE", "CloseButton>ClosePopup");

        TimedGiftPopUpState timed = Make<TimedGiftPopUpState>("TimedGiftPopUpState", null, "Title=FREE  GIFT", "giftClaim/Label=CLAIM", "giftClaim>ClaimGift",
            "CloseButton>ClosePopup");
        Under(timed.giftTime, timed.giftTimeText);
        Hide(timed.giftClaim);

        CoinsUntilUnlockState until = Make<CoinsUntilUnlockState>("CoinsUntilUnlockState", null, "giftObjects/Label=UNLOCK  A  RANDOM  CHARACTER",
            "giftObjects>UnlockRandomGift", "CloseButton>ClosePopup");
        Under(until.notEnoughObject, until.textUntilunlock);
        Hide(until.giftObjects);

        EarnCoinsPopUpState earn = Make<EarnCoinsPopUpState>("EarnCoinsPopUpState", null, "Title=FREE  COINS",
            "watchText/Label=WATCH  A  VIDEO  FOR  COINS", "noAdsPanel/Label=NO  VIDEOS  AVAILABLE", "watchPanel>EarnCoinsClaim", "CloseButton>ClosePopup");
        Hide(earn.noAdsPanel);

        Make<FreeGiftPopUpState>("FreeGiftPopUpState", null, "Title=FREE  GIFT", "ClaimButton>ClaimFreeGift", "CloseButton>ClosePopup");

        LoanCharacterPopUpState loan = Make<LoanCharacterPopUpState>("LoanCharacterPopUpState", null,
            "lastChanceText/Label=LAST  CHANCE!", "removeAdsText/Label=+  NO  ADS",
            "offerPanel/AcceptButton>AcceptAndPlay", "dealPanel/BuyButton>BuyCharacter", "CloseButton>ClosePopup");
        Under(loan.offerPanel, loan.characterNameOfferText);
        // lastChanceText is moved into dealPanel and then hidden on its own as well, so later
        // activating dealPanel alone still leaves it off.
        Under(loan.dealPanel, loan.characterNameDealText, loan.dealAmountText, loan.turnsLeftText, loan.lastChanceText);
        Hide(loan.dealPanel, loan.lastChanceText);

        // googleButtons must already be a direct child of the root, because Part is called without
        // make for a path's first segment. iOSButtons starts hidden.
        Hide(Make<LinkToGameServicesPopUp>("LinkToGameServicesPopUp", null, "googleButtons/LinkButton>Link",
            "googleButtons/NotNowButton>NotNow").iOSButtons);
        Make<RateGamePopUp>("RateGamePopUp", null, "Title=ENJOYING  THE  GAME?  RATE  IT!", "RateButton>GoToRate", "CloseButton>ClosePopup");
        Make<SignInToGameCentrePopUp>("SignInToGameCentrePopUp", null, "Title=SIGN  IN  TO  GAME  CENTER", "NotNowButton>NotNow");
        // One caption array serves all four cross-promo prefabs. Make only reads it, and each
        // prefab differs only in the flag its setup sets.
        string[] promo = { "Title=TRY  OUR  OTHER  GAMES", "PromoButton>GoToPromoLink", "CloseButton>ClosePopup" };
        Make<CrossPromoPopUpState>("MMRCrossPromoPopUpState", s => s.MMR = true, promo);
        Make<CrossPromoPopUpState>("WRTCrossPromoPopUpState", s => s.WRT = true, promo);
        Make<CrossPromoPopUpState>("ForestHomeCrossPromoPopUpState", s => s.ForestHome = true, promo);
        Make<CrossPromoPopUpState>("HammerTimeCrossPromoPopUpState", s => s.HammerTime = true, promo);
        Make<OptionsState>("OptionsState", null, "Title=OPTIONS", "LandingButton>OpenLanding");
        Make<OptionsPopup>("OptionsPopup", null, "Title=OPTIONS", "StackButton>OpenStack", "CloseButton>ClosePopup");
        Make<StackPopup>("StackPopup", null, "Title=STACK", "CloseButton>ClosePopup");
    }

    /// <summary>
    /// Registers an asset root named after the prefab holding T: setup runs before the blanks are
    /// filled; a caption "Name=TEXT" is a Text child of the root, "part/Name=TEXT" one under that part;
    /// "Name>Method" (or "part/Name>Method") wires the button or switch on that child, made when
    /// missing, to T's method.
    /// </summary>
    static T Make<T>(string name, Action<T> setup, params string[] captions) where T : Component
    {
        GameObject root = Engine.CreatePrefab(name);
        T state = root.AddComponent<T>();

        if (setup != null)
        {
            setup(state);
        }

        Build.Fill(state);

        foreach (string caption in captions)
        {
            // The first '=' or '>' decides the kind, so "Title=A>B" is a label with text A>B. A
            // caption with neither gives -1, and Substring then throws.
            int mark = caption.IndexOfAny(new[] { '=', '>' });
            // Only the first and last segments are read: "a/b/c" looks up a under the root and
            // puts c under it, ignoring b.
            string[] path = caption.Substring(0, mark).Split('/');
            GameObject parent = path.Length == 1 ? root : Part(root, path[0]);

            if (caption[mark] == '=')
            {
                // For example, "purchaseButton/Label=BUY" adds a Label with text BUY under the
                // existing purchaseButton.
                Build.Label(parent, path[path.Length - 1], caption.Substring(mark + 1));
            }
            else
            {
                // Unlike the parent, the target is made when missing.
                // "offerPanel/AcceptButton>AcceptAndPlay" needs offerPanel to exist, then finds or
                // creates AcceptButton under it and wires AcceptAndPlay.
                Build.Wire(Part(parent, path[path.Length - 1], true), state, caption.Substring(mark + 1));
            }
        }

        Engine.RegisterPrefab(name, root);
        return state;
    }

    static GameObject Part(GameObject root, string name, bool make = false)
    {
        // Only direct children are searched, and the first one with the name in child order wins.
        for (int i = 0; i < root.transform.childCount; i++)
        {
            if (root.transform.GetChild(i).gameObject.name == name)
            {
                return root.transform.GetChild(i).gameObject;
            }
        }

        if (make)
        {
            return Build.Child(root, name);
        }

        throw new ArgumentException("No part " + name + " under " + root.name);
    }

    static GameObject ObjectOf(UnityEngine.Object part)
    {
        // A GameObject is used as is. Any other Object is cast to Component, so a non-component
        // such as a Material makes the cast throw.
        return part as GameObject ?? ((Component)part).gameObject;
    }

    static void Hide(params UnityEngine.Object[] parts)
    {
        foreach (UnityEngine.Object part in parts)
        {
            ObjectOf(part).SetActive(false);
        }
    }

    static void Under(UnityEngine.Object panel, params UnityEngine.Object[] parts)
    {
        foreach (UnityEngine.Object part in parts)
        {
            // worldPositionStays false keeps the part's local position, rotation and scale, now
            // relative to the panel.
            ObjectOf(part).transform.SetParent(ObjectOf(panel).transform, false);
        }
    }

    /// <summary>The coins a gift of coins shows: a spinning coin model.</summary>
    static GameObject CoinPrefab()
    {
        // This is an asset root of its own, not a child of the GiftOpenState root.
        GameObject prefab = Engine.CreatePrefab("GiftCoins");
        GameObject coin = Build.Child(prefab, "Coin");
        Build.Model(coin, new Material("Coin"));
        coin.AddComponent<RotateCoin>();
        return prefab;
    }
}
