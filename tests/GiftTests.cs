/*
 * Plays the timed gift, video-ad, free gift, character loan and rate flows end to end through the
 * Game harness. Each test boots a fresh save and presses buttons, keys and taps, with waits
 * between them. It then checks the save's coins, gift timer and owned characters against what the
 * screen shows. Values such as giftUnlockTime are written straight onto UserAssistant.LocalUser
 * between Play and EndGame, so the popups shown on returning to the landing screen reflect them.
 * The helpers at the end wrap a quick lost game, opening a coin gift, leaving a reward, a 100-coin
 * character gift and reading the id of the character in play.
 */
using System;
using System.Linq;
using Ads;
using LANTAVAN.Server;
using UnityEngine;
using Xunit;

public class GiftTests
{
    [Fact]
    public void TimedGiftCountsDownThenClaimsCoinsWithTheReminderSwitch()
    {
        Game.Boot();
        Game.Play();
        // The unlock is set 90.5 minutes ahead, which is 1:30:30. The seconds spent ending the
        // game still leave the countdown starting with 01:30.
        UserAssistant.LocalUser.giftUnlockTime = DateTime.UtcNow.AddMinutes(90.5);
        Game.EndGame();

        Assert.True(Game.Showing("TimedGiftPopUpState"));
        Assert.StartsWith("01:30:", Game.Text("giftTimeText"));
        Assert.DoesNotContain("CLAIM", Game.Screen);
        // While the timer runs, the claim press does not happen: Engine.Click gives a non-null
        // result for a failed press, the opposite of what Game.Click asserts.
        Assert.NotNull(Engine.Click("TimedGiftPopUpState.ClaimGift"));

        Game.Play();
        // A time one second in the past makes the gift ready, so the claim text replaces the
        // countdown.
        UserAssistant.LocalUser.giftUnlockTime = DateTime.UtcNow.AddSeconds(-1);
        Game.EndGame();
        Assert.Contains("CLAIM", Game.Screen);
        Assert.DoesNotContain("giftTimeText", Game.Screen);

        int before = UserAssistant.LocalUser.currency;
        // The claim is pressed twice on purpose. The asserts below show that the second press
        // neither raises the tier past 1 nor schedules a second reminder, and that no coins arrive
        // before the gift is opened.
        Game.Click("TimedGiftPopUpState.ClaimGift");
        Game.Click("TimedGiftPopUpState.ClaimGift");
        Assert.Equal(1, (int)UserAssistant.LocalUser.giftUnlockTier);
        // At tier 1 the next unlock is about six minutes ahead. The 5.9 lower bound leaves six
        // seconds for time spent since it was set.
        Assert.InRange(UserAssistant.LocalUser.giftUnlockTime, DateTime.UtcNow.AddMinutes(5.9), DateTime.UtcNow.AddMinutes(6));
        Assert.Single(NotificationManager.PendingNotifications);
        Assert.Equal(before, (int)UserAssistant.LocalUser.currency);

        int coins = OpenCoinGift();
        Assert.Equal(before + coins, (int)UserAssistant.LocalUser.currency);
        // With just under six minutes left after the gift has played, the reminder countdown reads
        // 00:05.
        Assert.StartsWith("Gift  Reminder  00:05:", Game.Text("notificationText"));

        // Switching the slider off stores 0 under the NotificiationsActive key and cancels the
        // pending reminder. Switching it back on reschedules the reminder for the unlock time,
        // converted to local time.
        Game.Click("GiftOpenState.ToggleNotificationSlider");
        Assert.Equal(0, PlayerPrefs.GetInt("NotificiationsActive"));
        Assert.Empty(NotificationManager.PendingNotifications);

        Game.Click("GiftOpenState.ToggleNotificationSlider");
        Assert.Equal(UserAssistant.LocalUser.giftUnlockTime.ToLocalTime(), NotificationManager.PendingNotifications.Single().fireTime);
    }

    [Fact]
    public void VideoAdGivesCoinsAndNoVideoShowsTheNoAdsPanel()
    {
        Game.Boot();
        Game.Open("EarnCoinsPopUpState");
        int before = UserAssistant.LocalUser.currency;
        // The claim does not pay at once; the coins come only when the gift that follows is tapped
        // open.
        Game.Click("EarnCoinsPopUpState.EarnCoinsClaim");
        Assert.Equal(before, (int)UserAssistant.LocalUser.currency);

        int coins = OpenCoinGift();
        // A video reward pays between 10 and 50 coins.
        Assert.InRange(coins, 10, 50);
        Assert.Equal(before + coins, (int)UserAssistant.LocalUser.currency);
        // Unlike the timed gift, a video reward shows no gift reminder.
        Assert.DoesNotContain("Gift  Reminder", Game.Screen);
        TakeReward();

        // A new RewardedVideoAd replaces the vendor's video; the test treats it as having nothing
        // to show, so the claim leads to the no-videos panel instead of a gift.
        AdVendor.Video = new AdNetwork.RewardedVideoAd();
        Game.Open("EarnCoinsPopUpState");
        Game.Click("EarnCoinsPopUpState.EarnCoinsClaim");
        Engine.Wait(1);
        Assert.Contains("NO  VIDEOS  AVAILABLE", Game.Screen);
        Assert.DoesNotContain("WATCH  A  VIDEO", Game.Screen);
        Assert.False(Game.Showing("GiftOpenState"));
    }

    [Fact]
    public void FreeGiftGivesCoins()
    {
        Game.Boot();
        Game.Open("FreeGiftPopUpState");
        int before = UserAssistant.LocalUser.currency;
        Game.Click("FreeGiftPopUpState.ClaimFreeGift");
        // The open call succeeds, but the earn-coins popup does not appear while the free gift is
        // being opened.
        Game.Open("EarnCoinsPopUpState");
        Assert.False(Game.Showing("EarnCoinsPopUpState"));

        int coins = OpenCoinGift();
        Assert.Equal(before + coins, (int)UserAssistant.LocalUser.currency);
        // The coin label on screen follows the new total.
        Assert.Equal((before + coins).ToString(), Game.Text("coinCount"));
    }

    [Fact]
    public void LoanIsOfferedEveryThirdGameAndLastsThreeGames()
    {
        Game.Boot();
        // Two finished games bring no offer; the third brings the loan popup.
        QuickGame();
        QuickGame();
        Assert.False(Game.Showing("LoanCharacterPopUpState"));
        QuickGame();

        // The loaned character must not be one the player owns.
        Character loan = GameFlowManager.Instance.LoanedCharacterInfo();
        Assert.False(UserAssistant.CheckCharacterOwned(loan.id));
        Assert.Equal(loan.name, Game.Text("characterNameOfferText"));
        Assert.DoesNotContain("characterNameDealText", Game.Screen);
        Assert.DoesNotContain("TURNS LEFT", Game.Screen);

        Game.Click("LoanCharacterPopUpState.AcceptAndPlay");
        // Accepting swaps the loaned character in for the next game.
        Engine.Wait(1);
        Assert.Equal(loan.id, InPlay());
        Game.EndGame();
        Assert.Equal(loan.id, InPlay());
        // After one loaned game, two turns remain and the deal amount text reads 100.
        Assert.Equal("2 TURNS LEFT!", Game.Text("turnsLeftText"));
        Assert.Equal("100", Game.Text("dealAmountText"));

        QuickGame();
        // After the second game, the offer shows LAST CHANCE in place of a turn count.
        Assert.Contains("LAST  CHANCE!", Game.Screen);
        Assert.DoesNotContain("turnsLeftText", Game.Screen);

        // The third game ends the loan: the character is swapped out, is still not owned and the
        // deal panel is gone.
        QuickGame();
        Assert.False(GameFlowManager.Instance.UsingLoanedCharacter());
        Assert.NotEqual(loan.id, InPlay());
        Assert.False(UserAssistant.CheckCharacterOwned(loan.id));
        Assert.DoesNotContain("dealPanel", Game.Screen);
    }

    [Fact]
    public void LoanOffersOnlyACharacterNotOwnedAndNoneWhenAllAreOwned()
    {
        Game.Boot();
        QuickGame();
        QuickGame();
        QuickGame();
        Character offered = GameFlowManager.Instance.LoanedCharacterInfo();
        // Once the first offer is owned, the offer shows again straight after a restart, with a
        // different, unowned character.
        CharacterOwnership.Instance.BuyCharacter(offered.id);

        Game.Restart();
        Character loan = GameFlowManager.Instance.LoanedCharacterInfo();
        Assert.NotEqual(offered.id, loan.id);
        Assert.False(UserAssistant.CheckCharacterOwned(loan.id));
        Assert.Equal(loan.name, Game.Text("characterNameOfferText"));

        // Ids below zero are skipped; -1 is the store's random entry.
        foreach (Character c in CharacterSelectControl.Instance.characters.Where(c => c.id >= 0))
        {
            CharacterOwnership.Instance.BuyCharacter(c.id);
        }

        // With every character owned, no loan is offered.
        Game.Restart();
        Assert.False(Game.Showing("LoanCharacterPopUpState"));
    }

    [Fact]
    public void BuyingDuringTheLoanPaysTheBonusAndOwnsTheCharacter()
    {
        Game.Boot();
        QuickGame();
        QuickGame();
        QuickGame();
        Character loan = GameFlowManager.Instance.LoanedCharacterInfo();
        Game.Click("LoanCharacterPopUpState.AcceptAndPlay");
        Engine.Wait(1);
        Game.EndGame();

        string product = null;
        // The handler records the product id of the refused purchase so the test can later report
        // that same product as paid. It is removed at once so that it cannot fire in later steps.
        Action<Unibill.PurchaseFailedEvent> refused = e => product = e.PurchasedItem.Id;
        Unibiller.onPurchaseFailed += refused;
        Game.Click("LoanCharacterPopUpState.BuyCharacter");
        Unibiller.onPurchaseFailed -= refused;
        // A refused purchase puts the connection error in the turns-left text and keeps the loan
        // running.
        Assert.Equal("Error,  check  connection.", Game.Text("turnsLeftText"));
        Assert.True(GameFlowManager.Instance.UsingLoanedCharacter());

        int before = UserAssistant.LocalUser.currency;
        // Reporting the purchase as paid adds a 100-coin bonus, makes the character owned, ends
        // the loan and turns ads off.
        Purchase.Instance.OnPurchased(new Unibill.PurchaseEvent(new Unibill.PurchasableItem(product), "{}"));
        Assert.Equal(before + 100, (int)UserAssistant.LocalUser.currency);
        Assert.True(UserAssistant.CheckCharacterOwned(loan.id));
        Assert.False(GameFlowManager.Instance.UsingLoanedCharacter());
        Assert.False(UserAssistant.DisplayAds());

        Engine.Wait(1);
        // After a second's wait, the gift view names the bought character.
        Assert.Equal(loan.name, Game.Text("nameText"));
    }

    [Fact]
    public void RatePopUpFollowsACharacterGiftUntilRated()
    {
        Game.Boot();
        QuickGame();
        // A character gift alone brings no rate popup; it appears after the next game.
        UnlockCharacterGift();
        Assert.False(Game.Showing("RateGamePopUp"));
        QuickGame();
        Assert.True(Game.Showing("RateGamePopUp"));

        string log = Game.Log(() => Game.Click("RateGamePopUp.GoToRate"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", log);
        // Going to rate opens the Play Store page and stores 1000 under SeenRatePopUp.
        Assert.Equal(1000, PlayerPrefs.GetInt("SeenRatePopUp"));

        Game.Click("RateGamePopUp.ClosePopup");
        Engine.Wait(1);
        // After rating, a new gift and a restart bring the timed gift instead of the rate popup.
        UnlockCharacterGift();
        Game.Restart();
        Assert.False(Game.Showing("RateGamePopUp"));
        Assert.True(Game.Showing("TimedGiftPopUpState"));
    }

    /// <summary>
    /// One game lost at the first hop, ending on the landing screen with its popups.
    /// </summary>
    static void QuickGame()
    {
        Game.Play();
        Game.EndGame();
    }

    // Taps the gift on screen open and waits for its coins; returns the coins it shows.
    static int OpenCoinGift()
    {
        Engine.Wait(0.2f);
        // The gift's name text starts with its coin amount, read before the tap; for example, a
        // text of "25 COINS" gives 25.
        int coins = int.Parse(Game.Text("nameText").Split(' ')[0]);
        // This is the same screen point that Game.TakeGift taps.
        Engine.Tap(540, 960);
        Engine.Wait(7);
        return coins;
    }

    static void TakeReward()
    {
        // The opened reward is left with the back key, as Game.TakeGift does after its tap.
        Engine.PressKey(KeyCode.Escape);
        Engine.Wait(3);
    }

    // A random character for 100 coins from the character store, opened and taken.
    static void UnlockCharacterGift()
    {
        Game.Click("LandingState.OpenCharacterStore");
        Engine.Wait(1);
        Game.Click("CharacterPurchaseState.UnlockWithGift");
        Engine.Wait(0.5f);
        Game.TakeGift();
        Engine.Wait(2);
    }

    static int InPlay()
    {
        // Single fails the test unless exactly one Character sits under the player's character
        // object.
        return MoveCube.Instance.character.GetComponentsInChildren<Character>().Single().id;
    }
}
