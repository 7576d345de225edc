/*
 * Runs one grid tile through its life: reset for reuse, a solution-path marker, an optional coin
 * or lightning pickup, a timed shake that ends in a fall, and entry or exit moves. Initialise
 * clears the tile. SetSolutionPathVector builds the marker that ChangeToPath, FadePath,
 * ShowTilePath and BounceLineFade then show or fade. SetTimerOffset starts the chain
 * BeginShakeTimeOut, then RampPlatformSpeed alongside ShakePlatformCoroutine, then TankCube.
 * Coroutine handles are kept in fields so TankCube, StopTrackingPillar and
 * StopCoroutinesBeforePool can cancel them, and the tile reads and writes gridLoader state such as
 * the current tile, the game-over flag and the coin count.
 */
using UnityEngine;
using System.Collections;

public class TilePos : MonoBehaviour
{
    /// <summary>
    /// Scales each shake step in MoveObject. RampPlatformSpeed raises it from 0 to
    /// targetShakeAmount, and ShakePlatformCoroutine sets it back to 1 when the shake ends.
    /// </summary>
    public float speed = 1f;
    public Vector2 TilePosition;
    public GridLoader gridLoader;

    /// <summary>
    /// Sets how far below the rest position pointB lies, so with 0.1 the shake moves between the
    /// rest position and 0.1 units lower.
    /// </summary>
    private float amount = 0.1f;
    /// <summary>
    /// Set once the tile starts to fall. TankCube returns early when it is true, and
    /// StopTrackingPillar skips the upward exit for a fallen tile.
    /// </summary>
    public bool tileFallen;
    public Vector3 pointB;
    private Vector3 pointA;
    private float targetShakeAmount = 15.0f;
    private bool shakePlatform;
    /// <summary>
    /// Base duration of each shake half-cycle, shortened by speed.
    /// </summary>
    private float shakeDistance = 0.65f;
    public AnimationCurve curve;
    public AnimationCurve fallCurve;

    /// <summary>
    /// Set by SetTimerOffset; it is the wait before shaking starts and, times 0.8, the length of
    /// the speed ramp.
    /// </summary>
    private float fallDelayTime;

    /// <summary>
    /// Once ChangeToHome sets this, ChangeToPath, ChangeToNormal and FadePath do nothing.
    /// </summary>
    private bool isSafePlate;
    public bool isFirstSolutionTile;
    public bool isLastSolutionTile;

    /// <summary>
    /// Handle to FadePathLerp, kept so ShowTilePath, FadeLineEffect and a lightning pickup can stop
    /// the fade.
    /// </summary>
    private Coroutine _pathlerp;

    private Coroutine _fallCoroutine;
    private Coroutine _speedCoroutine;
    private Coroutine _shakePlatformCoroutine;
    private Coroutine _lineBounceEffect;
    private Coroutine _setTimeout;
    private Coroutine _animateInCoroutine;

    private bool isPath;

    public GameObject tile_horizontal;
    public GameObject tile_vertical;
    public GameObject tile_bottomRight;
    public GameObject tile_bottomLeft;
    public GameObject tile_leftTop;
    public GameObject tile_rightTop;

    public Transform markerPos;
    private MeshRenderer _markerMat;
    private GameObject _solutionTile;

    public bool hasCoin;
    public GameObject coin;
    private GameObject _coinRef;
    /// <summary>
    /// Makes the coin roll in ChangeToPath happen at most once per Initialise.
    /// </summary>
    private bool _attemptedSpawn;

    public bool hasLightning;
    public GameObject lightning;
    private GameObject _lightningRef;
    private bool _attemptedLightSpawn;

    public GameObject litUp;

    public Material safePlatMaterial;

    public MeshRenderer thisTileRenderer;
    /// <summary>
    /// Scales the stagger in ClearGridCoroutine; index 10 waits between 0.5 and 0.8 s before
    /// falling.
    /// </summary>
    public int fallIndex;

    public Transform confettiSpawnPos;

    public Transform flagObject;

    public Material originalMaterial;

    public GameObject enterTile;

    /// <summary>
    /// The spawned marker instance, destroyed by Initialise and by a lightning pickup.
    /// </summary>
    GameObject currentSolutionTile;

    public void Initialise(Vector2 position, float shakeDelay)
    {
        // Clears every per-use flag and spawned child so a reused tile starts fresh. pointA and
        // pointB are taken from the position at call time, so the shake centres on wherever the
        // tile stands then.
        thisTileRenderer.material = originalMaterial;
        flagObject.gameObject.SetActive(false);
        // Setting the flag's local y back to zero undoes the shift of one unit that SetFlagOn
        // applies.
        flagObject.transform.localPosition = new Vector3(flagObject.localPosition.x, 0, flagObject.localPosition.z);
        tileFallen = false;
        isFirstSolutionTile = false;
        isSafePlate = false;
        isLastSolutionTile = false;
        shakePlatform = false;
        isPath = false;
        _attemptedSpawn = false;

        if (_coinRef != null)
            Destroy(_coinRef);

        if (_lightningRef != null)
            Destroy(_lightningRef);

        hasCoin = false;
        hasLightning = false;

        // Grid coordinates, compared later with gridLoader.currentTilePosition for collapse and
        // EnterTile timing.
        TilePosition = position;
        pointB = new Vector3(transform.position.x, transform.position.y - amount, transform.position.z);
        pointA = transform.position;

        if (_fallCoroutine != null)
            StopCoroutine(_fallCoroutine);

        if (_speedCoroutine != null)
            StopCoroutine(_speedCoroutine);

        if (currentSolutionTile != null)
        {
            Destroy(currentSolutionTile);
            currentSolutionTile = null;
        }
    }

    public void SetFlagOn(int left)
    {
        // -1 lowers the flag one unit on local y and any other value raises it. Each call shifts
        // it from its current offset.
        if (left == -1)
            flagObject.transform.localPosition = new Vector3(flagObject.localPosition.x, flagObject.localPosition.y - 1f, flagObject.localPosition.z);
        else
            flagObject.transform.localPosition = new Vector3(flagObject.localPosition.x, flagObject.localPosition.y + 1f, flagObject.localPosition.z);

        flagObject.gameObject.SetActive(true);
    }

    void SpawnCoin()
    {
        // Coin and lightning exclude each other, so a tile holding lightning gets no coin.
        if (hasLightning)
            return;

        hasCoin = true;

        if (!_coinRef && !_attemptedSpawn)
        {
            _coinRef = Instantiate(coin);
            // Parenting to the tile lets the coin move with it during shakes and falls.
            _coinRef.transform.parent = transform;
            _coinRef.transform.localPosition = new Vector3(0, 0, 0.8f);
            _coinRef.transform.localRotation = Quaternion.identity;
        }
    }

    public void SpawnLightning()
    {
        // Lightning is refused while a coin is flagged or a coin object still exists.
        if (hasCoin || _coinRef != null)
            return;

        hasLightning = true;

        if (!_lightningRef && !_attemptedLightSpawn)
        {
            _lightningRef = Instantiate(lightning);
            _lightningRef.transform.parent = transform;
            _lightningRef.transform.localPosition = new Vector3(0, 0, 0.8f);
        }
    }

    public void AnimateFeedback()
    {
        StartCoroutine(PingPongPlatform(transform, 0.2f));
    }

    /// <summary>
    /// Dips 0.25 units and returns, easing each half with fallCurve. The time applies to each half,
    /// so 0.2 gives about 0.4 s in total. The start point is taken at call time.
    /// </summary>
    public IEnumerator PingPongPlatform(Transform thisTransform, float time)
    {
        Vector3 startPos = new Vector3(thisTransform.position.x, thisTransform.position.y, thisTransform.position.z);
        Vector3 endPos = new Vector3(thisTransform.position.x, thisTransform.position.y - 0.25f, thisTransform.position.z);
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            thisTransform.position = Vector3.Lerp(startPos, endPos, fallCurve.Evaluate(i));
            yield return null;
        }

        i = 0.0f;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            thisTransform.position = Vector3.Lerp(endPos, startPos, fallCurve.Evaluate(i));
            yield return null;
        }
    }

    IEnumerator FlashActive()
    {
        if (isPath)
            litUp.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        if (isPath)
            litUp.SetActive(false);	
    }

    public void ConfettiParticlePlay()
    {
        // Pooled confetti is returned to the pool after 1.5 s through PoolObject.
        GameObject confetti = ObjectPool.instance.GetObjectForType("Confetti", false);
        confetti.transform.position = confettiSpawnPos.position;
        confetti.transform.rotation = confettiSpawnPos.transform.rotation;

        StartCoroutine(PoolObject(confetti, 1.5f));
    }

    IEnumerator PoolObject(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);

        ObjectPool.instance.PoolObject(obj);
    }

    public void TriggerPickup()
    {
        // Plays the dip, then handles each pickup whose flag is set and whose object still exists.
        // Both pickup objects are destroyed at the end, so a repeat call collects nothing.
        AnimateFeedback();

        if (hasCoin && _coinRef != null)
        {
            Vector3 spawnPos = new Vector3(_coinRef.transform.position.x, _coinRef.transform.position.y + 0.4f, _coinRef.transform.position.z);
            GameObject spawnCoin = ObjectPool.instance.GetObjectForType("GetCoin", false);
            spawnCoin.transform.position = spawnPos;
            spawnCoin.transform.rotation = Quaternion.identity;
            StartCoroutine(PoolObject(spawnCoin, 2.0f));

            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.collectCoin, AudioHandler.Instance.soundFxVolume);

            // Adds to the grid's coin count and credits one unit of currency through the server
            // call.
            gridLoader.coinsCollected++;

            LANTAVAN.Server.UserAssistant.CreditCurrency(1, null);
        }

        if (hasLightning && _lightningRef != null)
        {
            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.powerUp, AudioHandler.Instance.soundFxVolume);

            Vector3 spawnPos = new Vector3(_lightningRef.transform.position.x, _lightningRef.transform.position.y, _lightningRef.transform.position.z);
            GameObject spawnLightning = ObjectPool.instance.GetObjectForType("GetLightning", false);
            spawnLightning.transform.position = spawnPos;
            spawnLightning.transform.rotation = Quaternion.identity;
            StartCoroutine(PoolObject(spawnLightning, 3.0f));

            // Lightning hands control to autocomplete. The grid loader finishes the path after a
            // short delay, and this tile's marker is removed and its fade stopped.
            StartCoroutine(StartAutoComplete());
            StartCoroutine(DelaySoundPlay());

            if (currentSolutionTile != null)
            {
                Destroy(currentSolutionTile);
                currentSolutionTile = null;
            }

           if (_pathlerp != null)
                StopCoroutine(_pathlerp);  
        }

        // Stops a running bounce effect and leaves its marker fully transparent.
        if (_lineBounceEffect != null)
        {
            StopCoroutine(_lineBounceEffect);

            if (_markerMat)
                _markerMat.material.color = new Color(0,0,0,0);
        }

        if (_coinRef != null)
            Destroy(_coinRef);

        if (_lightningRef != null)
            Destroy(_lightningRef);
    }

    IEnumerator DelaySoundPlay()
    {
        yield return new WaitForSeconds(0.5f);
        AudioHandler.Instance.soundFx.PlayOneShot(CharacterSelectControl.Instance.ReturnCharacterObjectById(CharacterOwnership.Instance.currentSelectedCharacter).characterClip, AudioHandler.Instance.soundFxVolume);
    }

    IEnumerator StartAutoComplete()
    {
        // Input is blocked before the 0.12 s wait, so the character cannot move before
        // AutoCompletePoints runs.
        gridLoader.characterControl.IgnoreInput(true, 0);
        gridLoader.characterControl.Unsquash();
        yield return new WaitForSeconds(0.12f);
        gridLoader.AutoCompletePoints();
    }

    public void StopCoroutinesBeforePool()
    {
        if (_fallCoroutine != null)
            StopCoroutine(_fallCoroutine);

        if (_speedCoroutine != null)
            StopCoroutine(_speedCoroutine);

        if (_shakePlatformCoroutine != null)
            StopCoroutine(_shakePlatformCoroutine);
    }

    public void SetTimerOffset(float offsetAmount)
    {
        // Adds up to ±0.025 s of jitter, so 1.0 gives between 0.975 and 1.025. The handle is kept
        // so the countdown can be cancelled.
        fallDelayTime = Random.Range(offsetAmount - 0.025f, offsetAmount + 0.025f);
        _fallCoroutine = StartCoroutine(BeginShakeTimeOut());
    }

    public bool IsPath()
    {
        return isPath;
    }

    public void ChangeToPath(int spawnBuffer = 0)
    {
        // Shows the marker at full alpha. On the first call after Initialise, when the game is not
        // over, it rolls for a coin.
        if (isSafePlate)
            return;

        isPath = true;

        if (_markerMat != null)
        {
            _markerMat.gameObject.SetActive(true);
            _markerMat.material.color = new Color(_markerMat.material.color.r, _markerMat.material.color.g, _markerMat.material.color.b, 1.0f);
        }

        if (!_attemptedSpawn && !gridLoader._gameOver)
        {
            // Random.Range on ints returns 0 to 99, so values 0 to 7 give an 8 in 100 chance of a
            // coin.
            int i = Random.Range(0, 100);
            if (i < 8)
                SpawnCoin();
                
            // The attempt is recorded whether or not a coin spawned.
            _attemptedSpawn = true;
        }   
    }

    public void ChangeToNormal()
    {
        if (isSafePlate)
            return;
    }

    public void ChangeToHome()
    {
        isSafePlate = true;
        // Marks the tile safe, swaps to the safe material and removes any coin.
        thisTileRenderer.material = safePlatMaterial;

        if (_coinRef)
            Destroy(_coinRef);
    }

    public bool IsSafePlate()
    {
        return isSafePlate;
    }

    public void AnimateIn(int offset)
    {
        if (!gridLoader._gameOver)
        {
            // Rises from 30 units below, taking 0.35 s per offset plus 0.05 s with ±20% jitter.
            // Offset 2 gives 0.75 s, drawn from 0.6 to 0.9 s.
            float timeOffset = 0.35f * offset;
            timeOffset = timeOffset + 0.05f;
            _animateInCoroutine = StartCoroutine(MoveObjectPlatform(transform, new Vector3(transform.position.x, transform.position.y - 30f, transform.position.z), transform.position, Random.Range(timeOffset * 0.8f, timeOffset * 1.2f)));
        }
    }

    public IEnumerator BeginShakeTimeOut()
    {
        // The flag is set before the wait. After the delay, the speed ramp and the shake loop run
        // together, and clearing the flag once the ramp ends stops the shake and starts the fall.
        shakePlatform = true;
        yield return new WaitForSeconds(fallDelayTime);
        _speedCoroutine = StartCoroutine(RampPlatformSpeed(fallDelayTime * 0.8f));

        // Restarts the shake rather than running two loops at once.
        if (_shakePlatformCoroutine != null)
            StopCoroutine(_shakePlatformCoroutine);

        _shakePlatformCoroutine = StartCoroutine(ShakePlatformCoroutine());

        yield return _speedCoroutine;
        shakePlatform = false;
        yield return null;
    }

    public IEnumerator RampPlatformSpeed(float time)
    {
        // Eases speed from 0 to targetShakeAmount along curve over the given time.
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            speed = Mathf.Lerp(0, targetShakeAmount, curve.Evaluate(i));
            yield return null;
        }
        yield return null;
    }

    public IEnumerator ShakePlatformCoroutine()
    {
        // Moves between pointA and pointB while shakePlatform holds. It then snaps back to rest,
        // resets speed and drops the tile.
        while (shakePlatform)
        {
            yield return StartCoroutine(MoveObject(transform, pointA, pointB, shakeDistance));
            yield return StartCoroutine(MoveObject(transform, pointB, pointA, shakeDistance));
        }

        transform.position = pointA;
        speed = 1f;
        TankCube();
        tileFallen = true;

        // The tile collapsed under the character: the grid freezes, an analytics event records the
        // score, the character falls, and a reset is scheduled.
        if (gridLoader.currentTilePosition.x == TilePosition.x && gridLoader.currentTilePosition.y == TilePosition.y)
        {
            gridLoader.FreezeAllPillars();
            BitAnalytics.Analytics.Event("Game Over : Tile Collapse", gridLoader.GetScore());
            gridLoader.characterControl.TankCubeAndPillar(true);

            StartCoroutine(ResetGame());
        }

        yield return null;
    }

    public IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
    {
        // Progress is scaled by speed, so half-cycles get shorter as the ramp rises. At speed 15 a
        // 0.65 s half-cycle takes about 0.043 s, and near speed 0 it barely moves. Clearing
        // shakePlatform ends the step early.
        var i = 0.0f;
        var rate = 1.0f / time;
        while (i < 1.0f && shakePlatform)
        {
            i += Time.deltaTime * rate * speed;
            thisTransform.position = Vector3.Lerp(startPos, endPos, i);
            yield return null;
        }
        yield return null;
    }

    public IEnumerator MoveObjectPlatform(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
    {
        // Eases from start to end along fallCurve over time. Unlike MoveObject it does not depend
        // on shakePlatform.
        var i = 0.0f;
        var rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            thisTransform.position = Vector3.Lerp(startPos, endPos, fallCurve.Evaluate(i));
            yield return null;
        }
        yield return null;
    }

    IEnumerator ResetGame()
    {
        // Waits 2 seconds before asking the grid loader to reset.
        yield return new WaitForSeconds(2f);

        gridLoader.Reset();
    }

    public void StopTrackingPillar()
    {
        // Cancels the collapse chain. A tile still standing stops AnimateIn, so the two moves
        // don't both set its position, and then flies 100 units up over 1.2 to 1.8 s.
        if (_fallCoroutine != null)
            StopCoroutine(_fallCoroutine);

        if (_speedCoroutine != null)
            StopCoroutine(_speedCoroutine);

        if (_shakePlatformCoroutine != null)
            StopCoroutine(_shakePlatformCoroutine);

        if (!tileFallen)
        {
            if (_animateInCoroutine != null)
                StopCoroutine(_animateInCoroutine);

            StartCoroutine(MoveObjectPlatform(transform, transform.position, new Vector3(transform.position.x, transform.position.y + 100f, transform.position.z), Random.Range(1.2f, 1.8f)));
        }    
    }

    public void TankCube()
    {
        // The guard makes the fall happen once. The tile drops 20 units over 1.45 s and its shake
        // timers are cancelled.
        if (tileFallen)
            return;

        tileFallen = true;
        StartCoroutine(MoveObjectPlatform(transform, transform.position, new Vector3(transform.position.x, transform.position.y - 20f, transform.position.z), 1.45f));

        if (_fallCoroutine != null)
            StopCoroutine(_fallCoroutine);

        if (_speedCoroutine != null)
            StopCoroutine(_speedCoroutine);

        if (_shakePlatformCoroutine != null)
            StopCoroutine(_shakePlatformCoroutine);
    }

    public void ClearGrid()
    {
        StartCoroutine(ClearGridCoroutine());
    }

    IEnumerator ClearGridCoroutine()
    {
        // Tiles with a higher fallIndex wait longer, so the grid falls in order.
        yield return new WaitForSeconds(fallIndex * Random.Range(0.05f, 0.08f));

        TankCube();
    }

    public void FadePath(float delay, float duration)
    {
        // Safe tiles never fade.
        if (!isSafePlate)
            _pathlerp = StartCoroutine(FadePathLerp(delay, duration));
    }

    IEnumerator FadePathLerp(float delay, float duration)
    {
        // Shows the marker at full alpha, holds it for the delay, then fades alpha to 0 over
        // duration and clears the handle at the end.
        ChangeToPath();
        yield return new WaitForSeconds(delay);
        var startA = 1f;
        var i = 0.0f;
        var rate = 1.0f / duration;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            float a = Mathf.Lerp(startA, 0, i);

            _markerMat.material.color = new Color(_markerMat.material.color.r, _markerMat.material.color.g, _markerMat.material.color.b, a);
            
            yield return null;
        }

        _pathlerp = null;
    }

    IEnumerator FadeLineEffect()
    {
        // Stops any one-time fade, then alternates forever. Alpha fades from the starting value to
        // 0, then rises from 0 to 1, each half taking 0.35 s, until stopped through
        // _lineBounceEffect.
        if (_pathlerp != null)
            StopCoroutine(_pathlerp);

        float duration = 0.35f;
        // Taken once, so every later fade-out starts from this alpha, not from 1.
        var startA = _markerMat.material.color.a;

        while (true)
        {
            var i = 0.0f;
            var rate = 1.0f / duration;
            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                float a = Mathf.Lerp(startA, 0, i);
                _markerMat.material.color = new Color(_markerMat.material.color.r, _markerMat.material.color.g, _markerMat.material.color.b, a);
                yield return null;
            }

            i = 0.0f;
            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                float a = Mathf.Lerp(0, 1, i);
                _markerMat.material.color = new Color(_markerMat.material.color.r, _markerMat.material.color.g, _markerMat.material.color.b, a);
                yield return null;
            }
        }
    }

    public void FinishTileEffect()
    {
        StartCoroutine(EnterTile());
    }

    public IEnumerator EnterTile()
    {
        // Waits 0.1 s for each column between this tile and the current tile, so 3 columns gives
        // 0.3 s.
        float waitTime = Mathf.Abs(gridLoader.currentTilePosition.x - TilePosition.x) * 0.1f;

        yield return new WaitForSeconds(waitTime);

        enterTile.SetActive(true);
    }

    public void BounceLineFade()
    {
        // The first solution tile gets no bounce effect.
        if (_markerMat != null && !isFirstSolutionTile)
            _lineBounceEffect = StartCoroutine(FadeLineEffect());
    }

    public void ShowTilePath()
    {
        // Cancels a running fade so the marker stays at full alpha.
        if (_pathlerp != null)
            StopCoroutine(_pathlerp);

        ChangeToPath();
    }

    public void SetSolutionPathVector(Vector2 beforePos, Vector2 afterPos)
    {
        // Chooses the marker shape from the previous and next tiles. Two apart in the same row or
        // column gives a straight piece, otherwise a corner by side, and vertical is the default
        // when no case matches. For a tile at (3,5) with previous (2,5) and next (3,6), the third
        // test passes and tile_leftTop is chosen.
        _solutionTile = tile_vertical;

        if (Mathf.Abs(beforePos.x - afterPos.x) == 2 && TilePosition.y == afterPos.y && TilePosition.y == beforePos.y)
        {
            _solutionTile = tile_horizontal;
        }
        else if (Mathf.Abs(beforePos.y - afterPos.y) == 2 && TilePosition.x == afterPos.x && TilePosition.x == afterPos.x)
        {
            _solutionTile = tile_vertical;
        }
        else if (TilePosition.x > beforePos.x && TilePosition.y < afterPos.y && TilePosition.x == afterPos.x)
        {
            _solutionTile = tile_leftTop;
        }
        else if (TilePosition.x < beforePos.x && TilePosition.y < afterPos.y && TilePosition.x == afterPos.x)
        {
            _solutionTile = tile_rightTop;
        }
        else if (TilePosition.y > beforePos.y && TilePosition.x < afterPos.x && TilePosition.y == afterPos.y)
        {
            _solutionTile = tile_bottomRight;
        }
        else if (TilePosition.y > beforePos.y && TilePosition.x > afterPos.x && TilePosition.y == afterPos.y)
        {
            _solutionTile = tile_bottomLeft;
        }

        // The marker is parented under markerPos at zero local offset and hidden until
        // ChangeToPath shows it. Its renderer is kept for the alpha fades.
        GameObject clone = (GameObject)Instantiate(_solutionTile, markerPos.position, _solutionTile.transform.rotation);
        clone.transform.SetParent(markerPos);
        clone.transform.localPosition = Vector3.zero;
        _markerMat = clone.GetComponent<MeshRenderer>();
        _markerMat.gameObject.SetActive(false);
        currentSolutionTile = clone;
    }
}
