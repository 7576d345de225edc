/*
 * Runs a character-selection carousel that keeps its root object alive across scene loads. Start
 * clones every Character prefab into a row under this object, restores the saved choice from
 * PlayerPrefs, hides the selection camera and loads "Game Scene" after 0.25 s. ShowCamera opens or
 * closes the camera with a field-of-view zoom. While the camera is shown, Update moves the
 * selection with the arrow keys and eases the camera toward the focused character, unless
 * MoveCamera is dragging it (mouseReleased false). ChangeGameCharacter spawns a copy of a chosen
 * or random owned character under MoveCube's character holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectControl : MonoBehaviour
{
    //The Instance to access this script
    public static CharacterSelectControl Instance;

    /// <summary>
    /// Index into characters, not a character id; ChangeCharacter and the arrow keys move it.
    /// </summary>
    public int currentCharacter;
    private Transform _currentCharacterTransform;
    /// <summary>
    /// After InitCharacters, every entry is the spawned clone rather than the prefab assigned in
    /// the Inspector.
    /// </summary>
    public Character[] characters;

    /// <summary>
    /// Start overwrites this with the camera's starting local x, so the camera keeps that
    /// horizontal offset from whichever character it focuses.
    /// </summary>
    [SerializeField]
    private float _moveBuffer;
    /// <summary>
    /// Camera local z, held fixed each time the camera is repositioned.
    /// </summary>
    private float _cameraDepth;

    [HideInInspector]
    public Camera characterCamera;
    private float _smoothSpeed = 10f;
    public AnimationCurve followCurve;
    public MoveCamera moveCamera;

    public int lastSelected;
    public bool _cameraShowing = false;

    /// <summary>
    /// Highest valid index (Length - 1); MoveCamera uses it as the upper bound for slots.
    /// </summary>
    public int charCount = 0;

    public bool spawnRandomCharacter;

    public CharacterPurchaseState characterPurchaseState;

    private bool hasInitialised = false;

    private Vector3 lastPos;
    private Vector3 delta;

    /// <summary>
    /// MoveCamera sets this false during a drag or its inertia, which pauses the follow easing in
    /// Update so the two movements do not fight.
    /// </summary>
    public bool mouseReleased = true;

    /**
 * Called when the script is first loaded
 **/
    void Awake()
    {
        //If the instance does not exist
        if (!hasInitialised)
        {
            //then it should be initialised
            Instance = this;

            //It also needs to be flagged to never be destroyed on restarting the scene
            DontDestroyOnLoad(transform.root.gameObject);
        }
    }

    public void Start()
    {
        // Start runs its setup only once for this instance.
        if (!hasInitialised)
        {
            Debug.Log("CharacterSelectControl - Initialize()");
            _cameraShowing = false;

            charCount = characters.Length - 1;

            // For example, a camera starting at local x 2 will always sit 2 units right of the
            // focused character.
            _moveBuffer = characterCamera.transform.localPosition.x;
            _cameraDepth = characterCamera.transform.localPosition.z;
            
            // Must run before the transform lookup below so _currentCharacterTransform points at a
            // clone, not a prefab.
            InitCharacters();

           moveCamera.Init(characterCamera.transform.localPosition);

            //If nothing has been selcted before, just use the first
            int id = PlayerPrefs.GetInt("LastCharacter");
            // The saved value is an array index (UpdateCameraPosition writes i), used here both as
            // the index and as CharacterOwnership's currentSelectedCharacter.
            CharacterOwnership.Instance.currentSelectedCharacter = id;

            lastSelected = id;
            currentCharacter = id;

            _currentCharacterTransform = characters[currentCharacter].gameObject.transform;

            hasInitialised = true;

            // The camera stays off until ShowCamera(true) is called.
            characterCamera.enabled = false;

            CharacterOwnership.Instance.Initialize();

            StartCoroutine(WaitForLoad());
        }
    }

    #region    //---------------Save and Spawn Methods-------------------\\
    /// <summary>
    /// Finds the entry with this id, saves its index and snaps the camera there without easing; if
    /// no entry matches, nothing changes.
    /// </summary>
    public void UpdateCameraPosition(int id)
    {
        for (var i = 0; i < characters.Length; i++)
        {
            if (characters[i].id == id)
            {
                lastSelected = i;
                PlayerPrefs.SetInt("LastCharacter", i);
                currentCharacter = i;
                _currentCharacterTransform = characters[currentCharacter].gameObject.transform;
                // With the character at x 9 and _moveBuffer 2, the camera lands at x 11 at its
                // current height and fixed depth.
                characterCamera.transform.localPosition = new Vector3(_currentCharacterTransform.localPosition.x + _moveBuffer, characterCamera.transform.localPosition.y, _cameraDepth);
            }
        }
    }

    public void UpdateLastSelected()
    {
        PlayerPrefs.SetInt("LastCharacter", lastSelected);
    }

    public Character ReturnActiveCharacterSelection()
    {
        return (characters[currentCharacter]);
    }

    IEnumerator WaitForLoad()
    {
        yield return new WaitForSeconds(0.25f);
        // Loads the game scene by name once the short delay has passed.
        Application.LoadLevel("Game Scene");
    }

    /// <summary>
    /// The default of false closes the camera.
    /// </summary>
    public void ShowCamera(bool cameraOn = false)
    {
        if (cameraOn)
        {
            characterCamera.enabled = true;

            // Scales the previously focused character down and the saved one up, then snaps the
            // camera to it.
            ChangeCharacter(lastSelected);
            currentCharacter = lastSelected;
            _currentCharacterTransform = characters[currentCharacter].gameObject.transform;
            characterCamera.transform.localPosition = new Vector3(_currentCharacterTransform.localPosition.x + _moveBuffer, characterCamera.transform.localPosition.y, _cameraDepth);
            StartCoroutine(PopInCamera());

            // Set last, so Update resumes key input and following only once the camera is placed.
            _cameraShowing = true;
        }
        else
        {
            _cameraShowing = false;
            StartCoroutine(PopInCamera(false));
        }
    }

    /// <summary>
    /// Animates field of view over 0.25 s: rate is 4, so i reaches 1 after about 0.25 s of frames,
    /// and followCurve shapes the progress; at a curve value of 0.5 the opening view is 119.5
    /// degrees.
    /// </summary>
    IEnumerator PopInCamera(bool camIn = true)
    {
        float _time = 0.25f;

        float i = 0.0f;
        float rate = 1.0f / _time;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;

            if (camIn)
            {
                characterCamera.fieldOfView = Mathf.Lerp(179.0f, 60.0f, followCurve.Evaluate(i));
            }
            else
            {
                characterCamera.fieldOfView = Mathf.Lerp(60.0f, 179.0f, followCurve.Evaluate(i));
            }

            yield return null;
        }

        // When closing, the camera is disabled only after the zoom-out finishes.
        if (!camIn)
        {
            characterCamera.enabled = false;
        }
    }


    /// <summary>
    /// Each clone goes to local x = spacing * i, so with spacing 4.5 the third character sits at 9.
    /// </summary>
    void InitCharacters()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            var go = characters[i].gameObject;

            var newChar = Instantiate(go);
            newChar.transform.parent = transform;

            newChar.transform.localPosition = new Vector3(moveCamera.spacing * i, 0.0f, 0.0f);
            newChar.transform.localRotation = Quaternion.identity;
            newChar.gameObject.name = characters[i].animalName;

            characters[i] = newChar.GetComponent<Character>();
            characters[i].Init(followCurve);
        }
    }

    void Update()
    {
        if (!_cameraShowing)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            ChangeCharacter(currentCharacter + 1);
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ChangeCharacter(currentCharacter - 1);
        }

        if (mouseReleased)
        {
            Vector3 finalPos = new Vector3(_currentCharacterTransform.localPosition.x + _moveBuffer, characterCamera.transform.localPosition.y, _cameraDepth);
            // t is 10 * deltaTime, so at 60 fps the camera covers about a sixth of the remaining
            // gap each frame.
            characterCamera.transform.localPosition = Vector3.Lerp(characterCamera.transform.localPosition, finalPos, _smoothSpeed * Time.deltaTime);
        }
    }

    public void ChangeCharacter(int index)
    {
        // Out-of-range indices are ignored, so pressing an arrow key at either end of the row does
        // nothing.
        if (index < 0 || index > characters.Length - 1)
        {
            return;
        }

        // The outgoing character is scaled down before the index changes.
        characters[currentCharacter].ScaleDown();
        currentCharacter = index;
        _currentCharacterTransform = characters[currentCharacter].gameObject.transform;
        characters[currentCharacter].ScaleUp();

        if (characterPurchaseState != null)
        {
            characterPurchaseState.UpdateCharacterInformation();
        }
    }

    IEnumerator MoveCameraToFocussed()
    {
        // Moves the camera in world space over 0.3 s to the focused character's x and y, pinning z
        // at -10.
        Vector3 startPos = new Vector3(characterCamera.transform.position.x, characterCamera.transform.position.y, -10);
        Vector3 endPos = new Vector3(_currentCharacterTransform.transform.position.x, _currentCharacterTransform.transform.position.y, -10);
        float _time = 0.3f;

        float i = 0.0f;
        float rate = 1.0f / _time;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            characterCamera.transform.position = Vector3.Lerp(startPos, endPos, followCurve.Evaluate(i));

            yield return null;
        }
    }

    public Character GetRandomOwnedCharacter()
    {
        // The integer Random.Range excludes its maximum, so this picks from 0 to owned count - 1.
        int randomNum = Random.Range(0, LANTAVAN.Server.UserAssistant.GetCharactersOwnedCount());
        var randomChar = LANTAVAN.Server.UserAssistant.LocalUser.charactersOwned[randomNum];

        // Returns null if the owned id has no entry in characters.
        return ReturnCharacterObjectById(randomChar);
    }

    public GameObject ChangeGameCharacter(int characterId, bool spawnRand = false)
    {
        Debug.Log("Character Change: " + characterId);
        Character spawnThis;

        // An id of -1 requests a random owned character.
        if (characterId != -1)
        {
            spawnThis = ReturnCharacterObjectById(characterId);
        } else
        {
            spawnThis = GetRandomOwnedCharacter();
        }

        // From here characterId holds the array index, which is what gets saved under
        // SelectedCharacter, while CharacterOwnership receives the id.
        characterId = ReturnCharacterById(characterId);

        // Only the first child of the holder is removed before the new one is added.
        if (MoveCube.Instance.character.transform.childCount > 0)
        {
            GameObject.Destroy(MoveCube.Instance.character.transform.GetChild(0).gameObject);
        }

        var go = Instantiate(spawnThis.gameObject);
        Character newChar = go.GetComponent<Character>();
        MoveCube.Instance.baseAnimation = go.transform.GetComponentInChildren<Animator>();

        go.transform.parent = MoveCube.Instance.character.transform;
        go.transform.localRotation = Quaternion.identity;
        // Sits half a unit below the holder, with rotation and scale reset.
        go.transform.localPosition = new Vector3(0,-0.5f,0);
        go.transform.localScale = new Vector3(1, 1, 1);
        
        newChar.StartChracterAnimation();

        PlayerPrefs.SetInt("SelectedCharacter", characterId);
        CharacterOwnership.Instance.currentSelectedCharacter = spawnThis.id;
        return go;
    }
    #endregion \\--------------Save and Spawn Methods-------------------//

    #region    //------------Getters and Setters---------------------------\\
    /// <summary>
    /// Linear search returning the array index of the id, or -1 if absent.
    /// </summary>
    public int ReturnCharacterById(int id)
    {
        for(int i = 0; i < characters.Length; i++)
        {
            if (id == characters[i].id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same search, returning the Character itself or null.
    /// </summary>
    public Character ReturnCharacterObjectById(int id)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (id == characters[i].id)
            {
                return characters[i];
            }
        }
        return null;
    }
    #endregion \\-----------Getters and Setters----------------------//
}
