/*
 * Chooses what greets the player when the game scene starts and tracks a loaned character across
 * games. The flags and counters are kept in PlayerPrefs, so they outlast app restarts. Start opens
 * at most one popup, in priority order: tutorial, game-service link, rating, then loan; otherwise
 * it asks for gift popups. Other screens set the link and rate flags, and Start clears each one
 * when it shows that popup. A loan is offered every third game, lasts three games counted by
 * IterateLoanedCharacterUse, and ResetLoanedState then clears it and restores random spawning as
 * it was when the loan was accepted.
 */
using System.Collections;
using LANTAVAN.Server;
using UnityEngine;

/// <summary>
/// Starts the game scene, picks the landing popup, serves gifts and keeps the loaned character
/// (a character not owned, lent for a few games).
/// </summary>
public class GameFlowManager : MonoBehaviour
{
    public static GameFlowManager Instance;

    public enum GiftType
    {
        RandomCharacter,
        SpecifiedCharacter,
        RandomCoins,
        RandomCoinTimedGift
    }

    /// <summary>
    /// Loan interval and loan length, both in games played.
    /// </summary>
    private const int LoanGames = 3;
    private const int LoanBonus = 100;
    private const int NoCharacter = -1;

    private const string LinkCheckKey = "LinkGameServiceCheck";
    private const string RateFlagKey = "RatePopUpFlag";
    private const string GamesPlayedKey = "GamesPlayed";
    private const string LoanActiveKey = "LoanActive";
    private const string LoanCharacterKey = "LoanCharacter";
    private const string LoanGamesKey = "LoanGamesPlayed";
    private const string LoanWasRandomKey = "LoanWasRandom";

    public bool isWatchingAd;
    public bool publicAlreadyOwned;
    public bool hasInitialisedLanding;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GridLoader.Instance.GridLoaderInit();
        UIManager.Instance.Open("LandingState");

        if (!UserAssistant.IsTutorialComplete())
        {
            UIManager.Instance.OpenPopup("TutorialPopUpState");
        }
        else if (PlayerPrefs.GetInt(LinkCheckKey) == 1 && !Social.localUser.authenticated)
        {
            PlayerPrefs.SetInt(LinkCheckKey, 0);
            UIManager.Instance.OpenPopup("LinkToGameServicesPopUp");
        }
        else if (PlayerPrefs.GetInt(RateFlagKey) == 1 && PlayerPrefs.GetInt("SeenRatePopUp") < 1000)
        {
            PlayerPrefs.SetInt(RateFlagKey, 0);
            UIManager.Instance.OpenPopup("RateGamePopUp");
        }
        else if (UsingLoanedCharacter() || LoanOfferDue())
        {
            UIManager.Instance.OpenPopup("LoanCharacterPopUpState");
        }
        else
        {
            CheckCoinCap();
        }
    }

    /// <summary>
    /// While a character is still to own, offers the gift popups whatever the coins, one frame later:
    /// a caller may open LandingState right after this.
    /// </summary>
    public void CheckCoinCap()
    {
        if (!CharacterOwnership.Instance.AllCharactersOwned())
        {
            StartCoroutine(DelayGiftDisplay());
        }
    }

    IEnumerator DelayGiftDisplay()
    {
        yield return null;
        UIManager.Instance.CheckGiftDisplay();
    }

    public void ServeGiftPopUp(GiftType type, int characterId = NoCharacter, int coins = 0, float delay = 0)
    {
        StartCoroutine(ServeGift(type, characterId, coins, delay));
    }

    /// <summary>
    /// Opens GiftOpenState after the optional delay and sets it up by type. RandomCoins and
    /// RandomCoinTimedGift share the default branch, and only the timed one shows the notification
    /// slider. A coin amount of zero or less gives 10 to 50, because Random.Range excludes its int
    /// maximum.
    /// </summary>
    IEnumerator ServeGift(GiftType type, int characterId, int coins, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        GiftOpenState gift = (GiftOpenState)UIManager.Instance.Open("GiftOpenState");

        switch (type)
        {
            case GiftType.RandomCharacter:
                gift.SetRandomPresent();
                gift.SetName(gift.UnlockRandomCharacter().animalName);
                break;
            case GiftType.SpecifiedCharacter:
                gift.UnlockCharacterById(characterId);
                break;
            default:
                gift.showNotificationSlider = type == GiftType.RandomCoinTimedGift;
                gift.SetCoinPresent();
                gift.SetCoins(coins > 0 ? coins : Random.Range(10, 51));
                gift.UnlockCoinAmount();
                break;
        }
    }

    public void SetLinkGameServiceCheck()
    {
        PlayerPrefs.SetInt(LinkCheckKey, 1);
    }

    public void FlagRatePopUp()
    {
        PlayerPrefs.SetInt(RateFlagKey, 1);
    }

    /// <summary>
    /// Each finished game adds one and marks the tutorial complete; LoanOfferDue reads this count.
    /// </summary>
    public void AddGamesPlayedTally(int score)
    {
        PlayerPrefs.SetInt(GamesPlayedKey, PlayerPrefs.GetInt(GamesPlayedKey) + 1);
        ClearFirstRunState();
    }

    public void ClearFirstRunState()
    {
        UserAssistant.SetCompletedTutorial();
    }

    /// <summary>
    /// Every third game, while a character is still to own; an offered character owned since is replaced.
    /// </summary>
    bool LoanOfferDue()
    {
        // Example: 3, 6 and 9 games played offer a loan; 0, 4 and 5 do not.
        int games = PlayerPrefs.GetInt(GamesPlayedKey);

        if (games == 0 || games % LoanGames != 0 || CharacterOwnership.Instance.AllCharactersOwned())
        {
            return false;
        }

        // LoanedCharacterInfo may choose and store a character here. If the stored one is already
        // owned, it is cleared to -1 so the popup's next call chooses again.
        if (UserAssistant.CheckCharacterOwned(LoanedCharacterInfo().id))
        {
            PlayerPrefs.SetInt(LoanCharacterKey, NoCharacter);
        }

        return true;
    }

    /// <summary>
    /// Returns the stored loan character. It chooses one with ReturnRandomCharacterRestricted and
    /// stores its id when no key is saved, when no character is found, or when the stored id is -1.
    /// </summary>
    public Character LoanedCharacterInfo()
    {
        Character character = null;

        if (PlayerPrefs.HasKey(LoanCharacterKey))
        {
            character = CharacterSelectControl.Instance.ReturnCharacterObjectById(PlayerPrefs.GetInt(LoanCharacterKey));
        }

        if (character == null || character.id == NoCharacter)
        {
            character = CharacterSelectControl.Instance.ReturnCharacterObjectById(CharacterOwnership.Instance.ReturnRandomCharacterRestricted());
            PlayerPrefs.SetInt(LoanCharacterKey, character.id);
        }

        return character;
    }

    public bool UsingLoanedCharacter()
    {
        return PlayerPrefs.GetInt(LoanActiveKey) == 1;
    }

    public void AcceptLoanCharacter(bool wasRandom)
    {
        PlayerPrefs.SetInt(LoanActiveKey, 1);
        PlayerPrefs.SetInt(LoanGamesKey, 0);
        PlayerPrefs.SetInt(LoanWasRandomKey, wasRandom ? 1 : 0);
    }

    public void SpawnLoanedCharacter()
    {
        CharacterSelectControl.Instance.ChangeGameCharacter(LoanedCharacterInfo().id, false);
    }

    public int RemainingLoanTurns()
    {
        return PlayerPrefs.GetInt(LoanGamesKey);
    }

    public void IterateLoanedCharacterUse()
    {
        // Example: the third loaned game brings the count to 3 and ends the loan.
        int played = PlayerPrefs.GetInt(LoanGamesKey) + 1;
        PlayerPrefs.SetInt(LoanGamesKey, played);

        if (played >= LoanGames)
        {
            ResetLoanedState(false);
        }
    }

    public int BonusAmount()
    {
        return LoanBonus;
    }

    public void ResetLoanedState(bool purchased)
    {
        PlayerPrefs.SetInt(LoanActiveKey, 0);
        PlayerPrefs.SetInt(LoanGamesKey, 0);
        PlayerPrefs.SetInt(LoanCharacterKey, NoCharacter);
        // Restores random spawning to the value AcceptLoanCharacter saved when the loan began.
        CharacterSelectControl.Instance.spawnRandomCharacter = PlayerPrefs.GetInt(LoanWasRandomKey) == 1;
    }
}
