/*
 * Drives the in-game UI. GameUIHandler shows coins and score during play and handles pausing,
 * while the other classes are UIState screens and popups that UIManager opens and closes by name.
 * Most popups fire an exit animation trigger and then ask UIManager to close them after a fixed
 * delay, so the animation can finish first. Gifts flow from GameFlowManager into GiftOpenState,
 * which unlocks a character or coins, returns to LandingState and asks GameFlowManager to offer
 * further gifts. LoanCharacterPopUpState reads and changes the loan stored by GameFlowManager. All
 * WaitForSeconds delays use scaled time, which PauseGame sets to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LANTAVAN.Server;
using CodeStage.AntiCheat.ObscuredTypes;
using BitAnalytics;

/// <summary>
/// Handles all in-game UI events.
/// </summary>
public class GameUIHandler : MonoBehaviour
{
    /// <summary>
    /// Shows the coin balance. CollectCoins counts it up one coin at a time, while SetCoinCount
    /// jumps it to the stored balance.
    /// </summary>
    public Text coinCount;
    public Animator animator;

    public Text scoreCount;
    public Text scoreTitle;

    public GameObject bestScoreHolder;
    public Text bestScoreText;

    /// <summary>
    /// Score-title flags: each title change in IterateScore happens at most once while this object
    /// lives.
    /// </summary>
    bool hasSetInitial = false;
    bool hasSetTop = false;

    int _score;
    /// <summary>
    /// The best score is read once in Start, so beating it mid-game does not move the mark
    /// IterateScore compares against.
    /// </summary>
    int highScore;
    bool madeSound = false;

    public Text newHighScoreFinalText;

    /// <summary>
    /// Set true 0.55 s after SetGameActive. While it is true, Escape and sending the app to the
    /// background pause the game.
    /// </summary>
    public bool gameActive = false;
    /// <summary>
    /// Stays true for 0.1 s after resuming (see ResetInputStatus), so CheckPaused still reports
    /// paused just after the pause UI closes.
    /// </summary>
    bool _paused = false;

    public GameObject pauseGameUI;
    public GameObject pauseButton;

    /// <summary>
    /// Handle of the running count-up, kept so SetCoinCount can stop it.
    /// </summary>
    Coroutine _addCoinsCoroutine;

    void Start()
    {
        SetCoinCount(UserAssistant.LocalUser.currency);
        highScore = UserAssistant.LocalUser.highScore;
        // This is a static event, so OnDestroy must unsubscribe; otherwise a destroyed handler
        // would still be invoked after a scene reload.
        UserAssistant.CurrencyUpdatedEvent += SetCoinCount;

        bestScoreText.text = UserAssistant.LocalUser.highScore.ToString();
        gameActive = false;

        // Time scale is global and survives a scene reload, so this restarts time after a reload
        // made while paused at 0.
        Time.timeScale = 1;
    }

    private void OnDestroy()
    {
        UserAssistant.CurrencyUpdatedEvent -= SetCoinCount;
    }

    public void CountCoinEffect(int amnt)
    {
        _addCoinsCoroutine = StartCoroutine(CollectCoins(amnt));
    }

    /// <summary>
    /// Credits the whole amount at once, then animates the on-screen figure from the old balance to
    /// the new one, one coin per 0.045 s. Above 100 coins, only the last 100 are animated. Example:
    /// a balance of 40 and amnt 250 credit 250, start the figure at 190 and count to 290 in 100
    /// steps, about 4.5 s.
    /// </summary>
    IEnumerator CollectCoins(int amnt)
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.collectCoin, AudioHandler.Instance.soundFxVolume);

        int startAmnt = amnt;

        // The balance is read before crediting, so the animation starts from the old figure.
        int count = UserAssistant.LocalUser.currency;
        UserAssistant.CreditCurrency(amnt, null);

        if (amnt > 100)
        {
            count = count + amnt - 100;
            startAmnt = 100;
        }

        while (startAmnt > 0)
        {
            // The last step skips the pop trigger.
            if (startAmnt != 1)
            animator.SetTrigger("CoinPop");

            count++;
            coinCount.text = count.ToString();
            startAmnt -= 1;


            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.coinDrop, AudioHandler.Instance.soundFxVolume);
            yield return new WaitForSeconds(0.045f);
        }

        _addCoinsCoroutine = null;
    }

    /// <summary>
    /// Stops any count-up, then shows the balance read from the local user with a pop. Start and
    /// CurrencyUpdatedEvent both call it.
    /// </summary>
    public void SetCoinCount(ObscuredInt amount)
    {
        if (_addCoinsCoroutine != null)
        StopCoroutine(_addCoinsCoroutine);

        ObscuredInt count = UserAssistant.LocalUser.currency;

        animator.SetTrigger("CoinPop");
        coinCount.text = count.ToString();
    }

    /// <summary>
    /// Adds one point per call. The first point below the best sets the title to SCORE once. The
    /// first point above the best sets NEW BEST! and plays the high-score sound once. Example: with
    /// a best of 5, scores 1 to 4 give SCORE, 5 changes nothing and 6 gives NEW BEST!. With a best
    /// of 0, the first point gives NEW BEST!.
    /// </summary>
    public void IterateScore()
    {
        if (!bestScoreHolder.activeSelf)
        bestScoreHolder.SetActive(true);

        _score++;
        scoreCount.text = _score.ToString();

        if (_score < highScore && !hasSetInitial)
        {
            scoreTitle.text = "SCORE";
            hasSetInitial = true;
        }
        else if (!hasSetTop && _score > highScore)
        {
            scoreTitle.text = "NEW BEST!";

            if (!madeSound)
            {
                AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.highScore, AudioHandler.Instance.soundFxVolume);
                madeSound = true;
            }

            hasSetTop = true;
        }

        // Copies the live score into the final high-score text on every point.
        newHighScoreFinalText.text = _score.ToString();
        animator.SetTrigger("ScoreIterate");
    }

    public void SetGameActive()
    {
        StartCoroutine(DelayGameActive()); 
    }

    IEnumerator DelayGameActive()
    {
        // Matches the 0.55 s LandingState waits before closing, so pausing becomes possible as the
        // menu leaves.
        yield return new WaitForSeconds(0.55f);
        gameActive = true;
        pauseButton.SetActive(true);
    }

    /// <summary>
    /// Toggles pause, and does nothing once GridLoader reports game over. Pausing stops scaled time
    /// and hides the pause button. Resuming restores time, but _paused is cleared only after 0.1 s.
    /// </summary>
    public void PauseGame()
    {
        if (GridLoader.Instance.CheckGameOver())
        return;

        if (!_paused)
        {
            _paused = true;
            pauseGameUI.SetActive(true);
            Time.timeScale = 0f;
            pauseButton.SetActive(false);

            MoveCube.Instance.Unsquash();
        }
        else
        {
            // Started before time scale returns to 1, but the wait is counted over later frames,
            // so it lasts 0.1 s of running game time.
            StartCoroutine(ResetInputStatus());

            pauseGameUI.SetActive(false);
            Time.timeScale = 1f;
            pauseButton.SetActive(true);
        }
    }

    public void BackToMenu()
    {
        // Reloads the current scene, so all scene state starts afresh and Start resets the time
        // scale.
        Application.LoadLevel(Application.loadedLevel);
    }

    public bool CheckPaused()
    {
        return _paused;
    }

    IEnumerator ResetInputStatus()
    {
        yield return new WaitForSeconds(0.1f);
        _paused = false;
    }

    public void FadeOutBacktround()
    {
        animator.SetTrigger("FadeBackgroundOut");
    }

    public void TriggerNewHighScore()
    {
        animator.SetTrigger("NewHighScore");
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back key, toggles pause, but only during
    /// play.
    /// </summary>
    void Update()
    {
      if (gameActive)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PauseGame();
            }
        }
    }

    void OnApplicationFocus(bool focus)
    {
    }

    /// <summary>
    /// Pauses when the app goes to the background mid-game. The check on _paused matters, because
    /// calling PauseGame while paused would resume the game.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
         if (paused && gameActive && !_paused)
            PauseGame();
    }
}

/// <summary>
/// Handles the behaviour of opening presents when the UI state
/// is open.
/// </summary>
public class GiftOpenState : MonoBehaviour, UIState
{
    /// <summary>
    /// Set by SetCoins. It selects the coin path for the open animation, the sounds and the reward.
    /// </summary>
    bool isCoins;
    int unlockAmount;

    public Animator animator;

    string stateName = "GiftOpenState";

    /// <summary>
    /// Becomes true on the first release or Escape. Before that, input opens the gift; after that,
    /// Escape collects the reward.
    /// </summary>
    bool _openedGift;

    public Transform charcterParentObject;

    public GameObject coinObject;
    public GameObject okButton;

    public Text nameText;

    /// <summary>
    /// The character whose clip plays as a character gift finishes opening. It is set by the unlock
    /// methods or by SetCharacterSound.
    /// </summary>
    Character cachedCharacter;

    /// <summary>
    /// GameFlowManager sets this for timed coin gifts; the slider then appears 0.3 s after opening.
    /// </summary>
    public bool showNotificationSlider;
    bool _initToggle = false;

    public GameObject definedPresent;
    public GameObject randomPresent;
    public GameObject coinPresent;

    public Text notificationText;
    public Slider notificationSlider;


    public string StateName
    {
        get
        {
            return stateName;
        }
    }

    public GameObject StateObject
    {
        get
        {
            return gameObject;
        }
    }

    public void BeginState()
    {
    }

    public void EndState()
    {
    }

    /// <summary>
    /// True from opening until the open effect ends, and again from the moment ProcessReward
    /// starts. Escape can collect only while it is false.
    /// </summary>
    bool _giftProcessesing;

    /// <summary>
    /// The collect branch is tested before the open branch changes any state, so one Escape press
    /// cannot both open and collect.
    /// </summary>
    void Update()
    {
        if (_openedGift && !_giftProcessesing)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
               ProcessReward();
            }
        }

        if (!_openedGift)
        {
            if (Input.GetMouseButtonUp(0))
            {
                OpenGiftBehaviour();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OpenGiftBehaviour();
            }
        }
    }

    /// <summary>
    /// Runs once per gift. It sets the guards, plays the animation for the gift type, counts the
    /// opening, closes popups, starts the timed effect and reports the achievement.
    /// </summary>
    void OpenGiftBehaviour()
    {
        _openedGift = true;
        _giftProcessesing = true;

        if (!isCoins)
        {
            animator.SetTrigger("OpenGift");
            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        }
        else
        {
            animator.SetTrigger("OpenGiftCoins");

            if (showNotificationSlider)
            StartCoroutine(NotificationAccess());

            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        }

        // Counts gift openings up to 100; GameFlowManager.Start checks this count before showing
        // the rate popup.
        int timesReminded = PlayerPrefs.GetInt("SeenRatePopUp");

        if (timesReminded < 100)
        {
            PlayerPrefs.SetInt("SeenRatePopUp", timesReminded + 1);
        }

        UIManager.Instance.CloseAllPopUps();

        StartCoroutine(ProcessGiftOpenEffect());

        AchievementTriggers.OpenedGift();
    }

    IEnumerator NotificationAccess()
    {
        yield return new WaitForSeconds(0.3f);
        notificationSlider.gameObject.SetActive(true);
    }

    /// <summary>
    /// A character gift plays the character's clip 3.75 s after opening (0.25 + 3.5). A coin gift
    /// starts the coin count-up after 2.8 s (0.25 + 2.55). Escape can collect only after that.
    /// </summary>
    IEnumerator ProcessGiftOpenEffect()
    {
        if (!isCoins)
        {
            yield return new WaitForSeconds(0.25f);
            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.characterOpen, AudioHandler.Instance.soundFxVolume);
            yield return new WaitForSeconds(3.5f);
            // Requires cachedCharacter to have been set by an unlock method or by
            // SetCharacterSound.
            AudioHandler.Instance.soundFx.PlayOneShot(cachedCharacter.characterClip, AudioHandler.Instance.soundFxVolume);
        }
        else
        {
            yield return new WaitForSeconds(0.25f);
            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.characterOpen, AudioHandler.Instance.soundFxVolume);
            yield return new WaitForSeconds(2.55f);
            // Credits the coins and animates the HUD counter.
            GridLoader.Instance.gameUI.CountCoinEffect(unlockAmount);
        }

        _giftProcessesing = false;
    }

    public void SetCharacterSound(Character character)
    {
        cachedCharacter = character;
    }

    void Start()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        // Sets the slider from the saved notification choice before any input can reach it.
        SetNotificationStatus();
        UIManager.Instance.CloseAllPopUps();
    }

    /// <summary>
    /// Grants the character chosen by ReturnRandomCharacterRestricted, which prefers unowned ones.
    /// So publicAlreadyOwned ends true only when every non-random character was already owned. It
    /// then shows a copy at PrizeSpawn, selects the character and flags the rate popup.
    /// </summary>
    public Character UnlockRandomCharacter()
    {
        int unlock = CharacterOwnership.Instance.ReturnRandomCharacterRestricted();

        Character lockedObject = CharacterSelectControl.Instance.ReturnCharacterObjectById(unlock);
        cachedCharacter = lockedObject;

        bool owned = LANTAVAN.Server.UserAssistant.CheckCharacterOwned(unlock);

        if (owned)
        {
            GameFlowManager.Instance.publicAlreadyOwned = true;
        }
        else
        {
            GameFlowManager.Instance.publicAlreadyOwned = false;
        }

        // Ownership is granted now, before the gift is opened, so closing without opening still
        // leaves the character owned.
        CharacterOwnership.Instance.BuyCharacter(lockedObject.id);

        GameObject character = Instantiate(lockedObject.gameObject);
        // Requires an active scene object named PrizeSpawn. The copy is reset to the spawn's local
        // origin at unit scale.
        Transform prizeSpawn = GameObject.Find("PrizeSpawn").transform;

        character.transform.parent = prizeSpawn;
        character.transform.localRotation = Quaternion.identity;
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = new Vector3(1, 1, 1);
     
        character.GetComponent<Character>().StartChracterAnimation();


        // This only selects the character; the game character is switched in ProcessReward.
        CharacterOwnership.Instance.currentSelectedCharacter = lockedObject.id;

        CharacterSelectControl.Instance.UpdateCameraPosition(lockedObject.id);

        // GameFlowManager.Start shows the rate popup on a later start if this flag is set and no
        // popup ranked above it is due.
        GameFlowManager.Instance.FlagRatePopUp();

        return lockedObject;
    }

    /// <summary>
    /// Same steps as UnlockRandomCharacter for a given id, but it writes the object's name itself
    /// and leaves publicAlreadyOwned unchanged.
    /// </summary>
    public void UnlockCharacterById(int id)
    {
        Character lockedObject = CharacterSelectControl.Instance.ReturnCharacterObjectById(id);
        cachedCharacter = lockedObject;

        CharacterOwnership.Instance.BuyCharacter(lockedObject.id);

        GameObject character = Instantiate(lockedObject.gameObject);


        Transform prizeSpawn = GameObject.Find("PrizeSpawn").transform;


        character.transform.parent = prizeSpawn;
        character.transform.localRotation = Quaternion.identity;
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = new Vector3(1, 1, 1);
        character.GetComponent<Character>().StartChracterAnimation();

        CharacterOwnership.Instance.currentSelectedCharacter = id;
        CharacterSelectControl.Instance.UpdateCameraPosition(id);
        nameText.text = lockedObject.name;

        GameFlowManager.Instance.FlagRatePopUp();
    }

    /// <summary>
    /// Shows the coin model at PrizeSpawn; the coins are credited later, in ProcessGiftOpenEffect.
    /// </summary>
    public void UnlockCoinAmount()
    {
        GameObject coins = Instantiate(coinObject);


        Transform prizeSpawn = GameObject.Find("PrizeSpawn").transform;


        coins.transform.parent = prizeSpawn;
        coins.transform.localPosition = Vector3.zero;
        coins.transform.localScale = new Vector3(1, 1, 1);
       
    }

    /// <summary>
    /// Coin gifts must call this; without it, opening takes the character path.
    /// </summary>
    public void SetCoins(int amount)
    {
        isCoins = true;
        unlockAmount = amount;
        nameText.text = amount.ToString() + "  COINS!";
    }

    public void SetName(string name)
    {
        nameText.text = name;
    }

    /// <summary>
    /// Specified-character gifts call neither this nor SetCoinPresent, so their present objects
    /// keep their initial active state.
    /// </summary>
    public void SetRandomPresent()
    {
        definedPresent.SetActive(false);
        coinPresent.SetActive(false);
        randomPresent.SetActive(true);
    }

    public void SetCoinPresent()
    {
        definedPresent.SetActive(false);
        coinPresent.SetActive(true);
        randomPresent.SetActive(false);
    }

    /// <summary>
    /// Collects the gift. A character gift turns off random spawning and switches the game
    /// character to the selected one. The popup then animates out and landing opens 0.65 s later.
    /// </summary>
    public void ProcessReward()
    {
        _giftProcessesing = true;
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);

        if (!isCoins)
        {
            CharacterSelectControl.Instance.spawnRandomCharacter = false;
            CharacterSelectControl.Instance.ChangeGameCharacter(CharacterOwnership.Instance.currentSelectedCharacter, false);
        }

        animator.SetTrigger("OpenGiftOut");
        StartCoroutine(CloseOpenGift());
    }

    IEnumerator CloseOpenGift()
    {
        yield return new WaitForSeconds(0.65f);
        UIManager.Instance.Open("LandingState");
        // Landing opens first; CheckCoinCap then lets GameFlowManager offer gift popups while
        // characters remain unowned.
        GameFlowManager.Instance.CheckCoinCap();
    }

    /// <summary>
    /// The slider shows on when the saved value is 1 or was never saved, so notifications default
    /// to on.
    /// </summary>
    void SetNotificationStatus()
    {
        notificationText.text = "Gift  Reminder  " + TimedGift.Instance.GetTimeUntilGiftDisplay();

        int notificationsActive = PlayerPrefs.GetInt("NotificiationsActive");


        if (notificationsActive == 1 || !PlayerPrefs.HasKey("NotificiationsActive"))
        {
            notificationSlider.value = 1;
        }
        else
        {
            notificationSlider.value = 0;
        }
    }

    /// <summary>
    /// Reads the slider after it moves. Turning it on cancels pending local notifications and
    /// schedules a fresh one; turning it off only cancels. Any value other than exactly 1 takes the
    /// off path.
    /// </summary>
    public void ToggleNotificationSlider()
    {
        if (notificationSlider.value == 1)
        {
            BitAnalytics.Analytics.Event("Toggle Notifications On");

            PlayerPrefs.SetInt("NotificiationsActive", 1);

            NotificationManager.CancelLocalNotifcations();
            TimedGift.Instance.SetNewNotification();
        }
        else
        {
            BitAnalytics.Analytics.Event("Toggle Notifications Off");

           
            PlayerPrefs.SetInt("NotificiationsActive", 0);
            NotificationManager.CancelLocalNotifcations();
        }
    }
}

/// <summary>
/// The in game launch state, Handles buttons
/// clicks on main menu.
/// </summary>
public class LandingState : MonoBehaviour, UIState
{
    public Animator animator;

    string stateName = "LandingState";

    public Text bestScore;
    public Text lastScore;

    public string StateName
    {
        get
        {
            return stateName;
        }
    }

    public GameObject StateObject
    {
        get
        {
            return gameObject;
        }
    }

    /// <summary>
    /// Refreshes both scores each time landing opens, and marks landing as initialised in
    /// GameFlowManager.
    /// </summary>
    public void BeginState()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        UpdateBestScores();

        GameFlowManager.Instance.hasInitialisedLanding = true;
    }

    public void EndState()
    {
    }

    /// <summary>
    /// Opens the character store.
    /// </summary>
    public void OpenCharacterStore()
    {
        // Ignored while UIManager reports navigation as locked.
        if (UIManager.Instance.NavigationLocked())
        return;

        Analytics.Event("Open Character Select Press");

        UIManager.Instance.SetBackBlock();

        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        UIManager.Instance.CloseAllPopUps();

        animator.SetTrigger("GoToPlay");

        StartCoroutine(AnimationDelayCharacterSelect());
    }

    public void UpdateBestScores()
    {
       bestScore.text = UserAssistant.LocalUser.highScore.ToString();
       // The last score is read from ObscuredPrefs, the anti-cheat prefs store, not from
       // PlayerPrefs.
       lastScore.text = ObscuredPrefs.GetInt("LastScore").ToString();
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    public void PlayGame()
    {
        // Ignored while navigation is locked; otherwise it fades the background, turns off the
        // character's input and starts the exit animation. The game becomes active and landing
        // closes after the same 0.55 s.
        if (UIManager.Instance.NavigationLocked())
            return;

        AudioHandler.Instance.StartGameMusicPitch();

        UIManager.Instance.SetBackBlock();
        UIManager.Instance.CloseAllPopUps();
        GridLoader.Instance.gameUI.FadeOutBacktround();
        // Requires a scene object named CharacterParent with a MoveCube component.
        GameObject.Find("CharacterParent").GetComponent<MoveCube>().SetInput(false);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);

        animator.SetTrigger("GoToPlay");
        GridLoader.Instance.gameUI.SetGameActive();
        StartCoroutine(AnimationDelayClose());
    }

    /// <summary>
    /// Delays the animation closing, mostly to ensure sounds play or animations 
    /// play between screen changes.
    /// </summary>
    /// <returns>The animation delay close.</returns>
    IEnumerator AnimationDelayClose()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);

        yield return new WaitForSeconds(0.55f);
        UIManager.Instance.CloseState("LandingState");
    }

    IEnumerator AnimationDelayCharacterSelect()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);

        yield return new WaitForSeconds(0.55f);
        UIManager.Instance.Open("CharacterPurchaseState");
       // This destroys the landing object directly rather than closing it through UIManager.
       Destroy(gameObject);
    }


    /// <summary>
    /// Opens the leaderboards.
    /// </summary>
    public void OpenLeaderboards()
    {
        Analytics.Event("Open Leaderboards Press");

        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        GameService.ShowLeadberboards();
    }

    /// <summary>
    /// Opens the options pop up.
    /// </summary>
    public void OpenOptionsPopUp()
    {
        Analytics.Event("Open Options Press");

        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        UIManager.Instance.OpenPopup("OptionsPopUpState");
    }

    /// <summary>
    /// Opens the achievements.
    /// </summary>
    public void OpenTutorial()
    {
        Analytics.Event("Open Achievements Press");

        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        GameService.ShowAchievements();
    }

    /// <summary>
    /// Closes the pop up.
    /// </summary>
    public void ClosePopUp()
    {
        // Uses the same exit trigger and 0.55 s close as PlayGame.
        animator.SetTrigger("GoToPlay");
        StartCoroutine(AnimationDelayClose());
    }
}

/// <summary>
/// Prompts the player to link to the game service.
/// </summary>
public class LinkToGameServicesPopUp : MonoBehaviour, UIState
{
    public Animator animator;

    string stateName = "LinkToGameServicesPopUp";

    public Text descriptionText;

    public GameObject googleButtons;
    public GameObject iOSButtons;

    public string StateName
    {
        get
        {
            return stateName;
        }
    }

    public GameObject StateObject
    {
        get
        {
            return gameObject;
        }
    }

    public void BeginState()
    {
    }

    void Start()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);

        // Shows the first button group and hides the other; the prompt text is fixed.
        googleButtons.SetActive(true);
        iOSButtons.SetActive(false);

        descriptionText.text = "DO  YOU  WANT  TO  LINK  TO  GOOGLE  PLAY  GAMES  TO  SAVE  YOUR  PROGRESS?";
    }

    public void EndState()
    {
        ClosePopup();
    }

    public void NotNow()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);

        animator.SetTrigger("ConnectGameServiceOut");
        StartCoroutine(CloseOptionsPopup());
    }

    public void ClosePopup()
    {
        animator.SetTrigger("ConnectGameServiceOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // The 0.45 s wait lets the out animation play before UIManager removes the popup.
        yield return new WaitForSeconds(0.45f);
        UIManager.Instance.ClosePopup(stateName);
    }

    public void Link()
    {
        Analytics.Event("Link To Game Service From Noticiation Prompt");

        // Starts authentication and closes the popup at once; the callback calls ClosePopup again
        // when authentication reports back.
        GameService.Authenticate(delegate
        {
            ClosePopup();
        });

        ClosePopup();
    }
}

/// <summary>
/// Offers a loaned character to play with or buy.
/// </summary>
public class LoanCharacterPopUpState : MonoBehaviour, UIState
{
    public Animator animator;

    string stateName = "LoanCharacterPopUpState";

    public GameObject offerPanel;
    public GameObject dealPanel;

    public Text characterNameDealText;
    public Text characterNameOfferText;
    public Text dealAmountText;

    public Text turnsLeftText;

    public Transform characterParent;

    Character _currentlySelectedCharacter;

    public Text priceText;

    public GameObject removeAdsText;

    bool _pressed;

    public GameObject lastChanceText;

    void Start()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);

        // Shows the offer panel when no loan is active, and the deal panel during a loan.
        if (!GameFlowManager.Instance.UsingLoanedCharacter())
        {
            dealPanel.SetActive(false);
            offerPanel.SetActive(true);
        }
        else
        {
            dealPanel.SetActive(true);
            offerPanel.SetActive(false);
        }

        // The first LoanedCharacterInfo call may choose and store a character; later calls return
        // the stored one, so both texts name the same character.
        characterNameDealText.text = GameFlowManager.Instance.LoanedCharacterInfo().name;
        characterNameOfferText.text = GameFlowManager.Instance.LoanedCharacterInfo().name;

        dealAmountText.text = GameFlowManager.Instance.BonusAmount().ToString();

        // RemainingLoanTurns returns the number of loan games played so far. At 2 played, the
        // last-chance text replaces the counter; otherwise the counter shows played plus one, so 1
        // played shows 2 TURNS LEFT!.
        int turnsLeft = GameFlowManager.Instance.RemainingLoanTurns();

        if (turnsLeft == 2)
        {
            turnsLeftText.text = "LAST CHANCE!";
           
            lastChanceText.SetActive(true);
            turnsLeftText.gameObject.SetActive(false);
        }
        else
        {
            int turns = GameFlowManager.Instance.RemainingLoanTurns();
            turns++;
            turnsLeftText.text = turns + " TURNS LEFT!";
        }

        SpawnCharacterToShowCase();

        // Hides the remove-ads note when ads are already off; a purchase here also turns ads off.
        if (!UserAssistant.DisplayAds())
        {
            removeAdsText.SetActive(false);
        }
    }

   public string StateName
    {
        get
        {
            return stateName;
        }
    }

    public GameObject StateObject
    {
        get
        {
            return gameObject;
        }
    }

    public void BeginState()
    {
      
    }

    public void EndState()
    {
        ClosePopup();
    }

    public void SpawnCharacterToShowCase()
    {
        // Shows a new instance of the loaned character under characterParent with the unlocked
        // material, and reads its store price. The instance's Character is kept for BuyCharacter.
        GameObject character = Instantiate(GameFlowManager.Instance.LoanedCharacterInfo().gameObject);


        Character lockedObject = character.GetComponent<Character>();
        _currentlySelectedCharacter = lockedObject;


        AudioHandler.Instance.soundFx.PlayOneShot(lockedObject.characterClip, AudioHandler.Instance.soundFxVolume);

        character.GetComponent<Character>().SetCharacterRenderer();
        character.GetComponent<Character>().ChangeCharacterMaterial(CharacterOwnership.Instance._unlockedMaterial);

        character.transform.parent = characterParent;
        character.transform.localRotation = Quaternion.identity;
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = new Vector3(1, 1, 1);
        character.GetComponent<Character>().StartChracterAnimation();


        priceText.text = Purchase.Instance.GetItemPrice(lockedObject.purchaseId);
    }

    public void ClosePopup()
    {
        animator.SetTrigger("LoanCharacterOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // The 0.65 s wait lets the out animation finish before the popup is removed.
        yield return new WaitForSeconds(0.65f);
        UIManager.Instance.ClosePopup(stateName);
    }

    public void AcceptAndPlay()
    {
        // _pressed is shared with the purchase callback, so accepting and a successful purchase
        // can each happen only once, and never both.
        if (_pressed)
        return;

        _pressed = true;

        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        GridLoader.Instance.gameUI.FadeOutBacktround();
        GameObject.Find("CharacterParent").GetComponent<MoveCube>().SetInput(false);

        // Saves whether random spawning was on, so ResetLoanedState can restore it after the loan,
        // then turns it off so the loaned character is used.
        GameFlowManager.Instance.AcceptLoanCharacter(CharacterSelectControl.Instance.spawnRandomCharacter);
        CharacterSelectControl.Instance.spawnRandomCharacter = false;

        GameFlowManager.Instance.SpawnLoanedCharacter();

        UIManager.Instance.CloseState("LandingState");
        UIManager.Instance.CloseAllPopUps();
    }

    public void BuyCharacter()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);

        // The callback runs when the store replies. On success it stops if AcceptAndPlay has
        // already run.
        Purchase.Instance.PurchaseItem(_currentlySelectedCharacter.purchaseId, delegate (bool callback)
        {
            if (callback)
            {
                if (_pressed)
                return;

                _pressed = true;


                Analytics.Event("Loan Character Purchase : Real Money", _currentlySelectedCharacter.name, "Purchase Successful");
                int coinAmount = GameFlowManager.Instance.BonusAmount();
                GridLoader.Instance.gameUI.CountCoinEffect(coinAmount);

                // This grants ownership, and UnlockCharacterById grants it again in the gift popup
                // 0.45 s later. Both calls read the stored loan character, so they must come
                // before ResetLoanedState clears it to -1.
                CharacterOwnership.Instance.BuyCharacter(GameFlowManager.Instance.LoanedCharacterInfo().id);

                GameFlowManager.Instance.ServeGiftPopUp(GameFlowManager.GiftType.SpecifiedCharacter, GameFlowManager.Instance.LoanedCharacterInfo().id, 0, 0.45f);
                GameFlowManager.Instance.ResetLoanedState(true);
                // Sets the flag that GameFlowManager.Start reads to offer linking on a later
                // start.
                GameFlowManager.Instance.SetLinkGameServiceCheck();

                if (UserAssistant.DisplayAds())
                {
                    UserAssistant.DisableAds(null);
                }
            }
            else
            {
                Debug.Log("Purchase Failed");

                // Returns when either text has been destroyed, since Unity's == null is true for
                // destroyed objects.
                if (turnsLeftText == null || lastChanceText == null)
                    return;

                if (turnsLeftText != null)
                {
                    turnsLeftText.text = "Error,  check  connection.";
                }

                if (lastChanceText != null)
                {
                    lastChanceText.SetActive(false);
                }

                if (turnsLeftText.gameObject != null)
                {
                    turnsLeftText.gameObject.SetActive(true);
                }

                if (_currentlySelectedCharacter != null)
                {
                    Analytics.Event("Loan Character Purchase : Real Money", _currentlySelectedCharacter.name, "Purchase Failed");
                }
            }
        });
    }
}

/// <summary>
/// Options pop up state.
/// </summary>
public class OptionsPopUpState : MonoBehaviour, UIState
{
    public Animator animator;

    string stateName = "OptionsPopUpState";

    public Image soundOn;
    public Image soundOff;

    public Image musicOn;
    public Image musicOff;

    public string StateName
    {
        get
        {
            return stateName;
        }
    }

    public GameObject StateObject
    {
        get
        {
            return gameObject;
        }
    }

    public void BeginState()
    {
    }

    void Start()
    {
        // Icons match the current audio settings before the popup is seen.
        SetSoundIcons();
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
    }

    public void EndState()
    {
        ClosePopup();
    }

    public void RestorePurchases()
    {
        Debug.Log("Trying to restore transactions");
        // Starts a restore of earlier store purchases through Unibiller.
        Unibiller.restoreTransactions();
    }

    public void ClosePopup()
    {
        animator.SetTrigger("OptionsOut");
        StartCoroutine(CloseOptionsPopup());
    }

    public void CloseOptionsPress()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);

        ClosePopup();
    }

    IEnumerator CloseOptionsPopup()
    {
        // The 0.65 s wait lets the out animation finish before the popup is removed.
        yield return new WaitForSeconds(0.65f);
        UIManager.Instance.ClosePopup(stateName);
    }

    /// <summary>
    /// Flips the setting, refreshes the icons, then plays the click.
    /// </summary>
    public void ToggleSoundSetting()
    {
        if (AudioHandler.Instance.soundOn)
        {
            AudioHandler.Instance.SetSounds(false);
        }
        else
        {
            AudioHandler.Instance.SetSounds(true);
        }

        SetSoundIcons();

        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
    }

    public void ToggleMusicSetting()
    {
        if (AudioHandler.Instance.gameMusicOn)
        {
            AudioHandler.Instance.SetMusic(false);
        }
        else
        {
            AudioHandler.Instance.SetMusic(true);
        }

        SetSoundIcons();
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
    }

    /// <summary>
    /// Shows exactly one icon from each on/off pair, matching AudioHandler's current flags.
    /// </summary>
    private void SetSoundIcons()
    {
        if (AudioHandler.Instance.gameMusicOn)
        {
          musicOn.gameObject.SetActive(true);
          musicOff.gameObject.SetActive(false);
        }
        else
        {
            musicOn.gameObject.SetActive(false);
            musicOff.gameObject.SetActive(true);
        }

        if (AudioHandler.Instance.soundOn)
        {
           soundOn.gameObject.SetActive(true);
          soundOff.gameObject.SetActive(false);
        }
        else
        {
            soundOn.gameObject.SetActive(false);
            soundOff.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the tutorial popup.
    /// </summary>
    public void GameService()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        UIManager.Instance.OpenPopup("TutorialPopUpState");
    }
}

/// <summary>
/// Options pop up state.
/// </summary>
public class OptionsPopup : MonoBehaviour, UIState
{
    string stateName = "OptionsPopup";

    public string StateName
    {
        get
        {
            return stateName;
        }
    }

    public GameObject StateObject
    {
        get
        {
            return gameObject;
        }
    }

    public void BeginState()
    {
        Debug.Log("I am alive!");
    }
    public void EndState()
    {
        
    }

    /// <summary>
    /// Closes at once, with no out animation or delay.
    /// </summary>
    public void ClosePopup()
    {
        UIManager.Instance.ClosePopup(stateName);
    }

    /// <summary>
    /// Opens the popup named StackPopup.
    /// </summary>
    public void OpenStack()
    {
        UIManager.Instance.OpenPopup("StackPopup");
    }
}
