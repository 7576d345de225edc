/*
 * Runs the menu UI as one current full-screen state plus any number of named popups, each loaded
 * from Resources by name and parented under the scene's Canvas. Open swaps the current state and
 * ends and destroys the old one, while OpenPopup and ClosePopup add and remove entries in a
 * dictionary keyed by name. Every screen implements UIState so the manager can call BeginState and
 * EndState. Update maps Escape to back navigation, and _canPressBack debounces it. Awake must run
 * first, since it makes sure an AudioHandler exists and finds the Canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every screen prefab's root must carry this, because GetComponent&lt;UIState&gt; results are used
/// without a null check.
/// </summary>
public interface UIState {

	GameObject StateObject{ get; }
	string StateName{ get; }

	void BeginState();

	void EndState();

}

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake without a check, so the last UIManager to wake becomes the instance.
	/// </summary>
	public static UIManager Instance;

	Canvas canvas;

	/// <summary>
	/// The active full-screen state and its instantiated object; Open sets both.
	/// </summary>
	UIState currentState;
	GameObject currentObject;

    public bool dontDestroyOnLoad;

    public GameObject audioHandler;

    /// <summary>
    /// When true, Open returns null without opening anything.
    /// </summary>
    bool _haltAdditionalStates = false;

    GameObject currentStateObject;

    /// <summary>
    /// Raised during the timed-gift sequence and read through NavigationLocked.
    /// </summary>
    public bool _preventUINavigation = false;

    /// <summary>
    /// Open popups keyed by the Resources name they were opened with; a name already present blocks
    /// a second copy and is the key ClosePopup needs.
    /// </summary>
    Dictionary<string, GameObject> currentPopupObjects = new Dictionary<string, GameObject>();

	// Use this for initialization
	void Awake () {

        // Instantiates the AudioHandler prefab only when none exists, so MenuMusicPitch below has
        // an instance to call.
        if(AudioHandler.Instance == null)
        {
            GameObject.Instantiate(audioHandler);
        }

        AudioHandler.Instance.MenuMusicPitch();

        Instance = this;
		// Finds the object named Canvas; every state and popup is parented to it, so the scene
		// must contain one.
		canvas = GameObject.Find ("Canvas").GetComponent<Canvas> ();

        if(dontDestroyOnLoad)
        {
            DontDestroyOnLoad(this.gameObject);
        }
	}
	
    /// <summary>
    /// Replaces the current state with the named prefab. The old state is ended and destroyed only
    /// after the prefab is found, so a bad name keeps the current screen and returns null. Popups
    /// are left untouched.
    /// </summary>
    public UIState Open(string name)
	{
        if(_haltAdditionalStates)
        {
            return null;
        }

		UIState myState = null;

		GameObject obj = (GameObject)Resources.Load (name);

		if (obj != null) {

            if(currentState != null)
            {
                currentState.EndState();
                currentState = null;

                Destroy(currentObject);
            }

			GameObject o = GameObject.Instantiate (obj);

			myState = o.GetComponent<UIState> ();

			currentState = myState;

            // BeginState runs before the object is parented to the Canvas.
            myState.BeginState();

            currentStateObject = o;

            currentObject = o;

            o.transform.SetParent(canvas.transform, false);
		} else {
			Debug.Log ("No state with the namme " + name + " exists!");
		}

        return myState;
	}

	/// <summary>
	/// Ends and destroys the current state only when its StateName equals name; otherwise nothing
	/// happens. Popups stay open.
	/// </summary>
	public void CloseState(string name)
	{
        if (currentState != null && currentState.StateName == name)
        {
            currentState.EndState();
            currentState = null;

            Destroy(currentObject);
        }
    }

    /// <summary>
    /// Adds a popup over the current state. It skips a name that is already open and opens nothing
    /// while the current state is a GiftOpenState.
    /// </summary>
    public void OpenPopup(string name)
    {
        if(currentPopupObjects.ContainsKey(name))
        {
            return;
        }

        if (currentState != null && currentState.GetType() == typeof(GiftOpenState))
        {
            return;
        }

        GameObject obj = (GameObject)Resources.Load(name);

        if (obj != null)
        {
            Debug.Log("Returned a valid state: " + name);

            GameObject o = GameObject.Instantiate(obj);

            UIState myState = o.GetComponent<UIState>();

            // Recorded before BeginState, so a popup that closes itself from BeginState is already
            // found by ClosePopup.
            currentPopupObjects.Add(name, o);

            o.transform.SetParent(canvas.transform, false);

            myState.BeginState();
        }
        else
        {
            Debug.Log("No state with the namme " + name + " exists!");
        }
    }

    /// <summary>
    /// Calls EndState, then forgets and destroys the object. An unknown name is ignored, so a
    /// second call for the same name does nothing.
    /// </summary>
    public void ClosePopup(string name)
    {
        GameObject popUpObject = null;

        if (currentPopupObjects.TryGetValue(name, out popUpObject))
        {
            UIState ui = popUpObject.GetComponent<UIState>();
            ui.EndState();

            currentPopupObjects.Remove(name);
            Destroy(popUpObject);
        }
    }

    /// <summary>
    /// Only calls EndState on each popup and neither removes nor destroys anything. Removal relies
    /// on each popup's EndState starting a close that later calls ClosePopup. Those closes finish
    /// in coroutines, so the dictionary is not changed while this loop runs.
    /// </summary>
    public void CloseAllPopUps()
    {
        foreach (KeyValuePair<string, GameObject> entry in currentPopupObjects)
        {
            // Unity's overloaded null check skips objects that were already destroyed.
            if (entry.Value != null)
            {

                UIState ui = entry.Value.GetComponent<UIState>();

                ui.EndState();
            }
        }
    }

    /// <summary>
    /// Closes nothing itself. It asks the current object to run its own close when it is a
    /// LandingState or a CharacterPurchaseState, and other states are left alone.
    /// </summary>
    public void CloseAllStates()
    {
        if (currentObject != null)
        {
            UIState ui = currentObject.GetComponent<UIState>();

            if (ui.GetType() == typeof(LandingState))
            {
                ((LandingState)ui).ClosePopUp();
            }

            if (ui.GetType() == typeof(CharacterPurchaseState))
            {
                ((CharacterPurchaseState)ui).CloseSelectCharacter();
            }
        }
    }

    /// <summary>
    /// Debounce for the back key: back handlers clear it, and WaitForTransition restores it one
    /// second after the press.
    /// </summary>
    bool _canPressBack = true;

    void Update()
    {
        if (!_canPressBack) { return; }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(currentState == null) { return; }

            // Exact type comparisons, so subclasses of these states don't match.
            if (currentState.GetType() == typeof(LandingState))
            {
                Debug.Log("I make it here");
                LandingBackButtonBehaviour();
            }
            else if (currentState.GetType() == typeof(CharacterPurchaseState))
            {
                StartCoroutine(BackButtonFromCharacterSelect());
            }

            // Started for every Escape press. For example, from character select, presses are
            // blocked from 0.65 s, when BackButtonFromCharacterSelect clears the flag, until 1.0
            // s, when this restores it.
            StartCoroutine(WaitForTransition());
        }
    }

    /// <summary>
    /// Asks character select to close, waits 0.65 s, then opens LandingState, which ends and
    /// destroys the current state. It then has GameFlowManager check the coin cap.
    /// </summary>
    IEnumerator BackButtonFromCharacterSelect()
    {
        CloseAllStates();

        yield return new WaitForSeconds(0.65f);

        Open("LandingState");

        GameFlowManager.Instance.CheckCoinCap();

        _canPressBack = false;
    }

    /// <summary>
    /// Lets other scripts block the back key for one second.
    /// </summary>
    public void SetBackBlock()
    {
        _canPressBack = false;
        StartCoroutine(WaitForTransition());
    }

    IEnumerator WaitForTransition()
    {
        yield return new WaitForSeconds(1.0f);
        _canPressBack = true;
    }

    /// <summary>
    /// When landing is showing, refreshes its best scores and sets the game UI's coin count from
    /// the local user's currency; otherwise it does nothing.
    /// </summary>
    public void CheckLandingUpdate()
    {
        if (currentObject != null)
        {
            UIState ui = currentObject.GetComponent<UIState>();

            if (ui.GetType() == typeof(LandingState))
            {
                ((LandingState)ui).UpdateBestScores();
                GridLoader.Instance.gameUI.SetCoinCount(LANTAVAN.Server.UserAssistant.LocalUser.currency);
            }
        }
    }

    /// <summary>
    /// Acts only on landing, where it locks navigation, closes popups and starts the delayed gift
    /// sequence. On other states the lock is left as it was.
    /// </summary>
    public void CheckGiftDisplay()
    {
        if(currentState == null) { return; }

        if (currentState.GetType() == typeof(LandingState))
        {
            _preventUINavigation = true;

            CloseAllPopUps();

            StartCoroutine(DealyShowTimedGift());
        }
    }

    /// <summary>
    /// Waits 1 s so popups closing after 0.45–0.65 s have left the dictionary, since OpenPopup
    /// skips names still present. TimedGiftPopUpState reopens only if landing is still current, and
    /// CoinsUntilUnlockState opens for any current state. The lock lifts 0.5 s later, 1.5 s after
    /// the sequence began.
    /// </summary>
    IEnumerator DealyShowTimedGift()
    {
        CloseAllPopUps();

        yield return new WaitForSeconds(1.0f);

        if (currentState != null)
        {
            if (currentState.GetType() == typeof(LandingState))
            {
                OpenPopup("TimedGiftPopUpState");
            }

            OpenPopup("CoinsUntilUnlockState");
        }

        yield return new WaitForSeconds(0.5f);

        _preventUINavigation = false;
    }

    /// <summary>
    /// True from CheckGiftDisplay until the gift sequence ends.
    /// </summary>
    public bool NavigationLocked()
    {
        return _preventUINavigation;
    }

    /// <summary>
    /// Closes the first open popup of five known types and blocks back presses; if none is open, it
    /// opens the quit confirmation. Dictionary enumeration order decides which popup is closed when
    /// several match. Popups of other types don't count, so the quit popup opens over them.
    /// </summary>
    void LandingBackButtonBehaviour()
    {
        bool found = false;

        foreach (KeyValuePair<string, GameObject> entry in currentPopupObjects)
        {
            if (entry.Value != null)
            {
                UIState ui = entry.Value.GetComponent<UIState>();

                Debug.Log("Promo");

                if (ui.GetType() == typeof(CrossPromoPopUpState))
                {
                    ((CrossPromoPopUpState)ui).ClosePopup();
                    _canPressBack = false;

                    found = true;

                    break;
                }

                Debug.Log("Tute");

                if (ui.GetType() == typeof(TutorialPopUpState))
                {
                    ((TutorialPopUpState)ui).ClosePopup();
                    _canPressBack = false;

                    found = true;

                    break;
                }

                Debug.Log("Game Service");

                if (ui.GetType() == typeof(LinkToGameServicesPopUp))
                {
                    ((LinkToGameServicesPopUp)ui).ClosePopup();
                    _canPressBack = false;

                    found = true;

                    break;
                }

                Debug.Log("Options");

                if (ui.GetType() == typeof(OptionsPopUpState))
                {
                    ((OptionsPopUpState)ui).ClosePopup();
                    _canPressBack = false;

                    found = true;

                    break;
                }

                Debug.Log("Quit Game");

                // Pressing back while the quit popup is open dismisses it through Close.
                if (ui.GetType() == typeof(QuitGamePopUpState))
                {
                    ((QuitGamePopUpState)ui).Close();
                    _canPressBack = false;

                    found = true;

                    break;
                }
            }
        }

        if (!found)
        {
            Debug.Log("I made it!");
            OpenPopup("QuitGamePopUpState");
            // Presses resume when the WaitForTransition started in Update finishes.
            _canPressBack = false;
        }
    }
}
