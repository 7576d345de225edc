/*
 * Builds and runs an endless lane of five-column tile chunks, each carrying a randomly walked path
 * the player must step along. GridLoaderInit builds two chunks up front. Each move reported
 * through GetCurrentPosition is checked against _runningSolution, the current chunk's remaining
 * path. Reaching the row past that path's end builds another chunk, recycles old ones and advances
 * _chunkProgression. A wrong step or leaving the sides sets _gameOver, which also halts the
 * following in Update, and the fall sequence ends in Reset, which records the score and reloads
 * the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Server;

public class GridLoader : MonoBehaviour
{

    /// <summary>
    /// Number of columns per row; tile x keys run 0 to 4.
    /// </summary>
    private const int gridX = 5;
    public static GridLoader Instance;
    public GameUIHandler gameUI;
    /// <summary>
    /// First y of the next chunk to build; BuildGrid advances it by each chunk's row count, so y
    /// keys continue without gaps across chunks.
    /// </summary>
    private int _runningY;
    public AnimationCurve cameraCurve;
    /// <summary>
    /// Handle of the per-step camera slide, kept so a new step can stop an unfinished one.
    /// </summary>
    private Coroutine _cameraMove;

    [SerializeField]
    private GameObject ATile;
    [SerializeField]
    private GameObject BTile;
    [SerializeField]
    private GameObject FlagTile;

    private Vector2 GridSize;

    /// <summary>
    /// Chunks in build order, so a chunk's index equals its id; CheckCleanUp replaces old entries
    /// with null instead of removing them, which keeps later indices valid.
    /// </summary>
    public List<GridChunk> GridChunks = new List<GridChunk>();

    private int gridY = 8;
    public AnimationCurve fallCurve;

    public MoveCube characterControl;

    /// <summary>
    /// _chunkProgression is the index of the chunk the player is on; _builtChunk counts chunks
    /// built so far and is also the id of the next one.
    /// </summary>
    private int _chunkProgression;
    private int _builtChunk;

    private int currentPuzzleProgression = 1;

    private int _platScore;

    public bool _gameOver;

    /// <summary>
    /// Per-row step used for tile timer offsets in CalculateTimerOffset; it shrinks with each
    /// cleared chunk.
    /// </summary>
    private float shakeDelay = 0.45f;

    /// <summary>
    /// Player's tile in grid coordinates, starting in the middle column of the first home row.
    /// </summary>
    public Vector2 currentTilePosition = new Vector2(2, 0);

    private bool startedPath;
    /// <summary>
    /// Duration passed to FadePath when a path fades; it shrinks with each cleared chunk.
    /// </summary>
    private float _fadeTime = 2f;

    private float cubeSize = 1f;

    private int lightningBoosters;

    private ObscuredInt _score = 0;
    public bool onHomeBase = true;

    /// <summary>
    /// Chooses which of the two tile kinds comes next; it flips after every tile and carries over
    /// from one chunk to the next.
    /// </summary>
    private bool startA;

    private bool safePlateFirstEnter;

    private float cameraMoveBuffer;

    /// <summary>
    /// Holds one chunk's tiles keyed by grid coordinates, its pooled tile list, and path data that
    /// CalculatePath fills in after construction. With BuildGrid's argument order, confettiTiles
    /// receives the two flagged corner tiles and startTiles receives the home row.
    /// </summary>
    public class GridChunk
    {
        public List<TilePos> objects;
        public Dictionary<Vector2, TilePos> Tiles;
        public int id;
        /// <summary>
        /// After CalculatePath, the path tiles outside the home row in walk order;
        /// GetCurrentPosition shares this list as _runningSolution and removes tiles from it as
        /// they are stepped on.
        /// </summary>
        public List<Vector2> solutionPath;
        /// <summary>
        /// Index of the first off-home-row square in the unfiltered walk.
        /// </summary>
        public int solutionStartIndex;
        public TilePos firstTile;
        /// <summary>
        /// Square one row past the path's end, which is in the next chunk's home row.
        /// </summary>
        public Vector2 dismountTarget;
        public int gridLength;
        public int chunkStartY;
        public List<TilePos> confettiTiles;
        public List<TilePos> startTiles;

        public GridChunk(Dictionary<Vector2, TilePos> tiles, int Id, List<TilePos> obj, int length, int startY, List<TilePos> confetti, List<TilePos> startT)
        {
            objects = obj;
            Tiles = tiles;
            id = Id;
            gridLength = length;
            chunkStartY = startY;
            confettiTiles = confetti;
            startTiles = startT;
        }
    }

    /// <summary>
    /// Row count for the next chunk: it grows by one per chunk from 3 up to 9, and after a 9-row
    /// chunk BuildGrid resets it to a random 6–8 before it grows again.
    /// </summary>
    private int startLength = 3;

    public enum MoveDirection
    {
        Forward,
        Left,
        Right
    };

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Builds two chunks so the next one already exists, points the move checks at chunk 0, then
    /// picks the character. The saved LastCharacter value (default 1) is used as an index into the
    /// character list, and that entry's id becomes the selection.
    /// </summary>
    public void GridLoaderInit()
    {
        characterControl.IgnoreInput(true);
        GridSize = new Vector2(gridX, gridY);
        _gameOver = false;
        BuildGrid(); BuildGrid();
        _runningSolution = GridChunks[_chunkProgression].solutionPath;
        // The y of the last path tile; stepping beyond it means the chunk is finished.
        _runningStartingY = GridChunks[_chunkProgression].solutionPath[GridChunks[_chunkProgression].solutionPath.Count - 1].y;

        currentPuzzleProgression = GridChunks[_chunkProgression].solutionStartIndex;
        lightningBoosters = 0;
        coinsCollected = 0;
        if (!PlayerPrefs.HasKey("LastCharacter"))
        {
            PlayerPrefs.SetInt("LastCharacter", 1);
        }
        CharacterOwnership.Instance.currentSelectedCharacter = CharacterSelectControl.Instance.characters[PlayerPrefs.GetInt("LastCharacter")].id;
        if (!GameFlowManager.Instance.UsingLoanedCharacter())
        {
            CharacterSelectControl.Instance.ChangeGameCharacter(CharacterOwnership.Instance.GetCurrentSelectedCharacter());
        }
        else
        {
            GameFlowManager.Instance.SpawnLoanedCharacter();
        }
    }

    public bool CheckGameOver()
    {
        return _gameOver;
    }

    /// <summary>
    /// Runs at the end of each game: sends the score events, stores a beaten high score locally and
    /// with the game service, saves the last score and tallies, then reloads the current scene,
    /// which discards all grid state.
    /// </summary>
    public void Reset()
    {
        BitAnalytics.Analytics.Event("Game Over", _score);
        BitAnalytics.Analytics.Event("Coins Collected On Path", coinsCollected);
        if(_score > UserAssistant.LocalUser.highScore)
        {
            UserAssistant.SetHighScore(_score);
            GameService.UpdateHighscore(_score);
        }
        AchievementTriggers.UnlockScoreBasedAchievement(_score);

        ObscuredPrefs.SetInt("LastScore", _score);
        GameFlowManager.Instance.AddGamesPlayedTally(_score);
        if (GameFlowManager.Instance.UsingLoanedCharacter())
        {
            GameFlowManager.Instance.IterateLoanedCharacterUse();
        }

        Application.LoadLevel(Application.loadedLevel);    
    }

    /// <summary>
    /// Lays out the next chunk as pooled tiles starting at _runningY, records it in GridChunks,
    /// then walks its path. The first chunk has 3 rows, then 4, 5 and so on up to 9. After that a
    /// draw of 6 is bumped to 7 at the end, giving chunks of 9, 7, 8, 9.
    /// </summary>
    private void BuildGrid()
    {
        // Read before startLength changes, so this chunk uses the current value.
        int rowSize = startLength;
        if (startLength == 9)
        {
            startLength = UnityEngine.Random.Range(6, 9);
        }
        var createdObjs = new List<TilePos>();
        var homeRow = new List<TilePos>();

        var startPositions = new List<TilePos>();

        var createdTiles = new Dictionary<Vector2, TilePos>();

        // This chunk's first y; for chunk 0 it is forced to 0.
        int runningTotal = _runningY;
        if (_builtChunk == 0)
        {
            runningTotal = 0;
        }

        for (int i = 0; i < rowSize; i++)
        {
            for (int j = 0; j < GridSize.x; j++)
            {
                GameObject cube;

                int startDir = 0;
                bool placeFlag = false;
                // Each row has five tiles, an odd count, so flipping after every tile makes the
                // next row start on the other kind, which gives a checkerboard.
                if (startA)
                {
                    cube = ObjectPool.instance.GetObjectForType("PartA", true);
                    cube.transform.position = new Vector3(j * cubeSize, -0.22f, i * cubeSize + runningTotal);
                    // Both ends of the chunk's first row get flags: column 0 with direction -1 and
                    // column 4 with 1.
                    if ((i == 0 && j == 0) || (i == 0 && j == (GridSize.x - 1)))
                    {
                        if (j == 0)
                        {
                            startDir = -1;
                        }
                        else
                        {
                            startDir = 1;
                        }
                        placeFlag = true;
                    }
                    startA = !startA;
                }
                else
                {
                    cube = ObjectPool.instance.GetObjectForType("PartB", true);
                    cube.transform.position = new Vector3(j * cubeSize, -0.22f, i * cubeSize + runningTotal);
                    if ((i == 0 && j == 0) || (i == 0 && j == (GridSize.x - 1)))
                    {
                        if (j == 0)
                        {
                            startDir = -1;
                        }
                        else
                        {
                            startDir = 1;
                        }
                        placeFlag = true;
                    }
                    startA = !startA;
                }

                // Grid key: the column, and the absolute row across all chunks (row within the
                // chunk plus the chunk's start y).
                var newVec = new Vector2(j, i + runningTotal);

                TilePos tpScript = cube.GetComponent<TilePos>();

                createdObjs.Add(tpScript);

                tpScript.Initialise(newVec, shakeDelay);
                tpScript.gridLoader = this;
               

                if (placeFlag)
                {
                    tpScript.SetFlagOn(startDir);
                    startPositions.Add(tpScript);
                }
                tpScript.ChangeToNormal();
                // Row within the chunk.
                tpScript.fallIndex = i;
                // Row 0 is the chunk's home row; it animates in only for chunks after the first,
                // while the other rows animate unless the game has ended.
                if (i == 0)
                {
                    homeRow.Add(tpScript);
                    tpScript.ChangeToHome();
                    if(_builtChunk != 0)
                    {
                        tpScript.AnimateIn(i);
                    }
                }
                else
                {
                    if (!_gameOver)
                    {
                        tpScript.AnimateIn(i);                       
                    } 
                }

                createdTiles.Add(newVec, tpScript);
            }
        }
        // _runningY moves past this chunk before CalculatePath runs, because the walk's loop
        // bounds use the new value.
        int chunkStartY = _runningY;
        _runningY = _runningY + rowSize;

        // The GridChunk must be in the list before CalculatePath, which looks it up by
        // _builtChunk.
        GridChunks.Add(new GridChunk(createdTiles, _builtChunk, createdObjs, rowSize, chunkStartY, startPositions, homeRow));

        // The first chunk's walk starts at the player's tile. Later walks start in their own home
        // row, directly ahead of the previous path's last tile; for example, a path ending at (3,
        // 2) makes the next walk start at (3, 3).
        if (GridChunks.Count == 1)
        {
            CalculatePath(currentTilePosition, _builtChunk);
        }
        else
        {
            Vector2 firstTilePos = new Vector2(GridChunks[_builtChunk - 1].solutionPath[GridChunks[_builtChunk - 1].solutionPath.Count - 1].x, GridChunks[_builtChunk - 1].solutionPath[GridChunks[_builtChunk - 1].solutionPath.Count - 1].y + 1);
            CalculatePath(firstTilePos, _builtChunk);
        }
        // Incremented only after CalculatePath, because SquareExists reads GridChunks[_builtChunk]
        // as the chunk being walked.
        _builtChunk++;

        if (startLength < 9)
        {
            startLength++;
        }
    }

    /// <summary>
    /// The same list object as the current chunk's solutionPath, so removing tiles here also
    /// empties the chunk's stored path.
    /// </summary>
    private List<Vector2> _runningSolution;
    /// <summary>
    /// The y of the current chunk's last path tile.
    /// </summary>
    private float _runningStartingY;
    /// <summary>
    /// Random walk from currentPosition up through the chunk. Each step picks uniformly among
    /// right, left and forward, skipping squares already on this walk and columns outside 0–4.
    /// Below the last row forward is always open, because the walk never goes back. On the last row
    /// side steps are offered only when randomClamp is 0–5 (6 of 11 draws). When none are offered,
    /// the position moves past the chunk and the loop ends.
    /// </summary>
    private void CalculatePath(Vector2 currentPosition, int chunkId)
    {
        var listOfPossibleVectors = new List<Vector2>();
        GridChunks[chunkId].solutionPath = new List<Vector2>();
        GridChunks[chunkId].solutionPath.Add(currentPosition);

        while (currentPosition.y < _runningY)
        {
            int randomClamp = UnityEngine.Random.Range(0, 11);
            listOfPossibleVectors = new List<Vector2>();
            var nextVec = new Vector2(currentPosition.x + 1, currentPosition.y);
            if (nextVec.x < gridX)
            {
                if (nextVec != currentPosition && !SquareExists(nextVec))
                {
                    if (currentPosition.y != _runningY - 1 || randomClamp <= 5)
                    {
                        listOfPossibleVectors.Add(nextVec);
                    }
                }
            }
            nextVec = new Vector2(currentPosition.x - 1, currentPosition.y);
            if (nextVec.x >= 0)
            {
                if (nextVec != currentPosition && !SquareExists(nextVec))
                {
                    if (currentPosition.y != _runningY - 1 || randomClamp <= 5)
                    {
                        listOfPossibleVectors.Add(nextVec);
                    }
                }
            }

            nextVec = new Vector2(currentPosition.x, currentPosition.y + 1);

            if (nextVec.y < _runningY)
            {
                if (nextVec != currentPosition && !SquareExists(nextVec))
                {
                    listOfPossibleVectors.Add(nextVec);
                }
            }

            if (listOfPossibleVectors.Count > 0)
            {
                currentPosition = listOfPossibleVectors[UnityEngine.Random.Range(0, listOfPossibleVectors.Count)];
                GridChunks[chunkId].solutionPath.Add(currentPosition);
            }
            else
            {
                // Moves past the chunk without recording the square; this happens only on the last
                // row and ends the walk.
                currentPosition = new Vector2(currentPosition.x, currentPosition.y + 1);
            }
        }
        // Drops home-row squares from the walk, so the path starts in row 1 of the chunk. Example:
        // the walk (2,3) (1,3) (1,4) (1,5) keeps (1,4) (1,5), with solutionStartIndex 2.
        var newSolutionPath = new List<Vector2>();
        bool firstSolutionTile = false;
        for (int i = 0; i < GridChunks[chunkId].solutionPath.Count; i++)
        {
            // Whole-number coordinates, so the lookup matches the tile keys built in BuildGrid.
            var newVec = new Vector2((int)GridChunks[chunkId].solutionPath[i].x, (int)GridChunks[chunkId].solutionPath[i].y);
            var tpScript = GridChunks[chunkId].Tiles[newVec];
            if (tpScript.TilePosition.y != GridChunks[chunkId].solutionPath[0].y)
            {
                if (!firstSolutionTile)
                {
                    GridChunks[chunkId].solutionStartIndex = i;
                    tpScript.isFirstSolutionTile = true;
                    GridChunks[chunkId].firstTile = tpScript;
                    firstSolutionTile = true;
                }
                newSolutionPath.Add(tpScript.TilePosition);
            }
            
        }

        GridChunks[chunkId].solutionPath = newSolutionPath;

        // Gives each tile its previous and next squares; the ends use the square directly behind
        // the first tile and directly ahead of the last. A chunk has at least three rows, so this
        // list holds at least two tiles and reading i + 1 on the first tile stays in range.
        for (int i = 0; i < newSolutionPath.Count; i++)
        {
            var tpScript = GridChunks[chunkId].Tiles[newSolutionPath[i]];
            if (i == 0)
            {
                tpScript.SetSolutionPathVector(new Vector2(newSolutionPath[i].x, newSolutionPath[i].y - 1f), newSolutionPath[i + 1]);
            }
            else if (i > 0 && i < newSolutionPath.Count - 1)
            {
                tpScript.SetSolutionPathVector(newSolutionPath[i - 1], newSolutionPath[i + 1]);
            }
            else
            {
                tpScript.SetSolutionPathVector(newSolutionPath[i - 1], new Vector2(newSolutionPath[i].x, newSolutionPath[i].y + 1f));
            }

            if (tpScript.isFirstSolutionTile)
            {
                // _lightningProbability is a percentage: with 15, the draws 0–14 out of 0–99 spawn
                // lightning, a 15% chance.
                var randomClamp = UnityEngine.Random.Range(0, 100);
                if (randomClamp < _lightningProbability)
                {
                    tpScript.SpawnLightning();
                }
                tpScript.ChangeToPath();
            }

            if (i == GridChunks[chunkId].solutionPath.Count - 1)
            {
                tpScript.isLastSolutionTile = true;
                GridChunks[chunkId].dismountTarget = new Vector2(tpScript.TilePosition.x, tpScript.TilePosition.y + 1);
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then gives each row of the chunk a timer offset. The offset
    /// is the running total of earlier rows plus shakeDelay·0.95 for each tile in the row whose
    /// IsPath is true. Each row then adds shakeDelay plus that amount to the total. Example with
    /// shakeDelay 0.45: a row with no path tiles gets 0 and raises the total to 0.45. A following
    /// row with two path tiles gets 0.45 + 0.855 = 1.305 and raises the total to 1.755.
    /// </summary>
    private IEnumerator CalculateTimerOffset(int chunkId)
    {
        yield return new WaitForEndOfFrame();

        float totalTimer = 0;
        int yProg = GridChunks[chunkId].chunkStartY;
        for (int j = 0; j < GridChunks[chunkId].gridLength; j++)
        {
            float runningTotal = 0;
            for (int i = 0; i < GridSize.x; i++)
            {
                int y = j + yProg;

                var newVec = new Vector2(i, y);
                if (GridChunks[_chunkProgression].Tiles[newVec].IsPath())
                {
                    runningTotal += shakeDelay * 0.95f;
                }
            }
            yProg = GridChunks[chunkId].chunkStartY;
            for (int i = 0; i < GridSize.x; i++)
            {
                int y = j + yProg;

                var newVec = new Vector2(i, y);
                GridChunks[_chunkProgression].Tiles[newVec].SetTimerOffset(totalTimer + runningTotal);
            }
            totalTimer = totalTimer + shakeDelay + runningTotal;
        }
    }

    /// <summary>
    /// Linear scan of the walk of the chunk being built (GridChunks[_builtChunk]) for the given
    /// square.
    /// </summary>
    private bool SquareExists(Vector2 pos)
    {
        for (int i = 0; i < GridChunks[_builtChunk].solutionPath.Count; i++)
        {
            if (GridChunks[_builtChunk].solutionPath[i].x == pos.x)
            {
                if (GridChunks[_builtChunk].solutionPath[i].y == pos.y)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies one step to currentTilePosition and judges it. Leaving the sides ends the game.
    /// Passing the last path row either ends the game, if path tiles are left, or clears the chunk
    /// and switches to the next. Otherwise the new tile must be the next path tile, which is
    /// removed from _runningSolution and scored, or a safe plate.
    /// </summary>
    public void GetCurrentPosition(MoveDirection direction)
    {
       
        switch (direction)
        {
            case MoveDirection.Right:
                currentTilePosition.x++;
                break;
            case MoveDirection.Left:
                currentTilePosition.x--;
                break;
            case MoveDirection.Forward:
                currentTilePosition.y++;
                // When smooth follow is off, each forward step slides the camera one unit,
                // cancelling any unfinished slide first.
                if (!_smoothFollow)
                {
                    if (_cameraMove != null)
                    {
                        StopCoroutine(_cameraMove);
                    }
                    _cameraMove = StartCoroutine(MoveCameraWithCube());
                }
                break;
        }
        bool gameOver = false;
        bool offTheSides = false;

        if(currentTilePosition.x < 0 || currentTilePosition.x > 4)
        {
            offTheSides = true;
            BitAnalytics.Analytics.Event("Game Over : Off Edge", _score);
            gameOver = true;
        }else
        if (currentTilePosition.y > _runningStartingY)
        {
            // Stepping past the last path row while tiles are still left on the path loses.
            if(_runningSolution.Count > 0)
            {
                gameOver = true;
            }
            else
            {
                AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.clearPlatform, AudioHandler.Instance.soundFxVolume);
                safePlateFirstEnter = true;
                startedPath = false;
                currentPuzzleProgression = GridChunks[_chunkProgression].solutionStartIndex;
                GridChunks[_chunkProgression].firstTile.ChangeToPath();

                // Calls ClearGrid on every tile of the finished chunk.
                for (int i = 0; i < GridChunks[_chunkProgression].objects.Count; i++)
                {
                    GridChunks[_chunkProgression].objects[i].ClearGrid();
                }

                // Builds the chunk after next, so one unplayed chunk stays ready, then recycles
                // the oldest chunk.
                BuildGrid();
                CheckCleanUp();

                _platScore++;
                onHomeBase = true;

                // Confetti on the next chunk's two flagged corners; the count of two matches the
                // two flags BuildGrid places.
                for (int i = 0; i < 2; i++)
                {
                    GridChunks[_chunkProgression + 1].confettiTiles[i].ConfettiParticlePlay();
                }

                // Bounded by this chunk's home-row count, which equals the next chunk's because
                // every row has five tiles.
                for (int i = 0; i < GridChunks[_chunkProgression].startTiles.Count; i++)
                {
                    GridChunks[_chunkProgression + 1].startTiles[i].FinishTileEffect();
                }

                // Each clear speeds play up: _fadeTime falls by 0.15 while above 0.9, from 2 to
                // about 0.8, and shakeDelay drops by 0.025 per clear until it is at or below 0.15.
                if (_fadeTime > 0.9f)
                {
                    _fadeTime -= 0.15f;
                }

                if (shakeDelay > 0.15f)
                {
                    shakeDelay -= 0.025f;
                }

                for (int i = 0; i < GridChunks[_chunkProgression].solutionPath.Count; i++)
                {
                    var tpScript = GridChunks[_chunkProgression].Tiles[GridChunks[_chunkProgression].solutionPath[i]];
                    if (tpScript.isFirstSolutionTile)
                    {
                        tpScript.ChangeToPath();
                    }
                }
            }

            // Runs on both outcomes, so even a losing step past the path moves the checks to the
            // next chunk; the square just entered is in that chunk's home row, so the tile lookup
            // below finds it.
            _chunkProgression++;
            _runningSolution = GridChunks[_chunkProgression].solutionPath;

            _runningStartingY = GridChunks[_chunkProgression].solutionPath[GridChunks[_chunkProgression].solutionPath.Count - 1].y;
           

        }

        if (!offTheSides)
        {
            var tpScript = GridChunks[_chunkProgression].Tiles[currentTilePosition];
            if (!gameOver)
            {
                // An empty path here means the last path tile was taken and the step was not
                // forward out of the chunk, which loses.
                if (_runningSolution.Count == 0)
                {
                    gameOver = true;
                }
                else if (currentTilePosition == _runningSolution[0])
                {
                    tpScript.TriggerPickup();
                    _runningSolution.RemoveAt(0);

                    _score++;
                    gameUI.IterateScore();

                    // Stepping onto a chunk's first path tile leaves the home base: timer offsets
                    // are computed and ChangeColour starts fading the path.
                    if (tpScript.isFirstSolutionTile)
                    {
                        safePlateFirstEnter = false;
                        startedPath = true;
                        StartCoroutine(CalculateTimerOffset(_chunkProgression));
                        ChangeColour(_chunkProgression);
                        onHomeBase = false;
                    }
                }
                else if (!tpScript.IsSafePlate())
                {
                    // Any other tile ends the game unless IsSafePlate reports it as one.
                    gameOver = true;
                }
            }
        }

        // Ending a game flags _gameOver, which stops the following in Update, then disables input
        // and hands off to the character's tank sequence.
        if (gameOver)
        {
            if (!offTheSides)
                BitAnalytics.Analytics.Event("Game Over : Wrong Path", _score);
            _gameOver = true;
            characterControl.SetInput(false);
            characterControl.TankCubeAndPillar();
        }
    }

    public int GetScore()
    {
        return _score;
    }

    /// <summary>
    /// After half a second, shows the path tiles without fading: those of the previous chunk when
    /// homeplate is true, otherwise those of the current one.
    /// </summary>
    private IEnumerator RevealPath(bool homeplate = false)
    {
        yield return new WaitForSeconds(0.5f);

        if (homeplate)
        {
            ChangeColour(_chunkProgression - 1, true);
        }
        else
        {
            ChangeColour(_chunkProgression, true);
        }
    }

    /// <summary>
    /// Looks up the tile for each path square, skipping squares not in this chunk. It then either
    /// fades the tiles with _fadeTime or just shows them. When fading, FadePath's second argument
    /// is 0.08 per path tile still listed, for example 0.8 for ten tiles.
    /// </summary>
    private void ChangeColour(int chunkId, bool justPath = false)
    {
        var pathTiles = GridChunks[chunkId].solutionPath;

        var tilesToChange = new List<TilePos>();
        
        for (int i = 0; i < pathTiles.Count; i++)
        {
            if (GridChunks[chunkId].Tiles.ContainsKey(pathTiles[i]))
                tilesToChange.Add(GridChunks[chunkId].Tiles[pathTiles[i]]);
        }

        for (int i = 0; i < tilesToChange.Count; i++)
        {
            if (!justPath)
            {
                tilesToChange[i].FadePath(_fadeTime, GridChunks[chunkId].solutionPath.Count * 0.08f);
            }
            else
            {
                tilesToChange[i].ShowTilePath();
            }
        }

    }

    /// <summary>
    /// Skips chunks that CheckCleanUp has already set to null.
    /// </summary>
    public void FreezeAllPillars()
    {
        for (int i = 0; i < GridChunks.Count; i++)
        {
            if(GridChunks[i] != null)
            {
                foreach (KeyValuePair<Vector2, TilePos> item in GridChunks[i].Tiles)
                {
                    item.Value.StopTrackingPillar();
                }
            }
        }
    }

    /// <summary>
    /// Losing sequence: stops input and tanks the tile under the character if its column is in
    /// range. After 0.2 s it freezes the pillars and drops the character. The high-score check runs
    /// before Reset stores the new score, so it compares against the old best; a beaten best adds a
    /// 1 s pause, the sounds and the UI flourish.
    /// </summary>
    private IEnumerator TankCube(bool withPillar)
    {
        characterControl.SetInput(false);
        if (currentTilePosition.x >= 0 && currentTilePosition.x < GridSize.x)
        {
            GridChunks[_chunkProgression].Tiles[currentTilePosition].TankCube();
        }
        yield return new WaitForSeconds(0.2f);
        FreezeAllPillars();
        CubeFall();

        if (_score > UserAssistant.LocalUser.highScore)
        {
            yield return new WaitForSeconds(1f);

            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.clearPlatform, AudioHandler.Instance.soundFxVolume);
            AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.highScoreFlurry, AudioHandler.Instance.soundFxVolume);

            gameUI.TriggerNewHighScore();
            yield return new WaitForSeconds(3.25f);
            Reset();
        }

        yield return new WaitForSeconds(2f);
        Reset();
    }

    public void TankCubeAndPillar(bool withPillar = true)
    {
        StartCoroutine(TankCube(withPillar));
    }

    /// <summary>
    /// Stops any per-step camera slide and sets _gameOver so Update stops following. It then drops
    /// the character 20 units over 1.5 s along fallCurve.
    /// </summary>
    public void CubeFall()
    {
        if(_cameraMove != null)
        {
            StopCoroutine(_cameraMove);
        }
        _gameOver = true;
        StartCoroutine(MoveObjectDown(characterControl.character.transform, characterControl.character.transform.position, new Vector3(characterControl.character.transform.position.x, characterControl.character.transform.position.y - 20f, characterControl.character.transform.position.z), 1.5f));
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.lose, AudioHandler.Instance.soundFxVolume);
    }

    /// <summary>
    /// Progress i rises by deltaTime / time each frame, and fallCurve maps it to the lerp factor;
    /// time 1.5 at 60 fps takes about 90 frames. On the last frame i can pass 1, and Vector3.Lerp
    /// clamps the factor to the 0–1 range.
    /// </summary>
    public IEnumerator MoveObjectDown(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            thisTransform.position = Vector3.Lerp(startPos, endPos, fallCurve.Evaluate(i));
            yield return null;
        }
    }

    /// <summary>
    /// Index of the oldest chunk not yet recycled.
    /// </summary>
    private int _destroyIndex;
    /// <summary>
    /// Once more than three chunks exist, each call returns one old chunk's tiles to the pool and
    /// sets its list entry to null. Example: the second clear builds chunk 3 (_builtChunk becomes
    /// 4) and frees chunk 0 while the player moves into chunk 2.
    /// </summary>
    private void CheckCleanUp()
    {
        if (_builtChunk > 3)
        {
            for (int i = GridChunks[_destroyIndex].objects.Count, j = 0; j < i; j++)
            {
                GridChunks[_destroyIndex].objects[j].StopCoroutinesBeforePool();
                ObjectPool.instance.PoolObject(GridChunks[_destroyIndex].objects[j].gameObject);
            }
            GridChunks[_destroyIndex] = null;
            _destroyIndex++;
        }
    }

    /// <summary>
    /// Spends one lightning booster, runs the bounce fade on the current chunk's remaining path
    /// tiles, and lets AutoCompleteChunk walk the path; input is ignored until that coroutine
    /// re-enables it.
    /// </summary>
    public void AutoCompletePoints()
    {
        lightningBoosters--;
        characterControl.IgnoreInput(true);
        for (int i = 0; i < GridChunks[_chunkProgression].solutionPath.Count; i++)
        {
            TilePos tpScript = GridChunks[_chunkProgression].Tiles[GridChunks[_chunkProgression].solutionPath[i]];
            tpScript.BounceLineFade();
        }
        StartCoroutine(AutoCompleteChunk());
    }

    /// <summary>
    /// One jump and press per remaining path tile, 0.175 s apart, then a final forward press (code
    /// 2) steps past the last path tile to finish the chunk. The count is taken up front, but each
    /// pass re-reads _runningSolution[0], so it relies on the previous press having removed the
    /// reached tile through GetCurrentPosition.
    /// </summary>
    private IEnumerator AutoCompleteChunk()
    {
        int completeCount = _runningSolution.Count;
        for (int i = 0; i < completeCount; i++)
        {
            int direction = ComparePoints(currentTilePosition, _runningSolution[0]);
            characterControl.ProcessJump();
            yield return new WaitForSeconds(0.125f);
            characterControl.PressMoveCube(direction);
            yield return new WaitForSeconds(0.05f);
        }
        characterControl.ProcessJump();
        yield return new WaitForSeconds(0.125f);
        characterControl.PressMoveCube(2);
        yield return new WaitForSeconds(0.05f);
        characterControl.IgnoreInput(false);
        yield return null;
    }

    /// <summary>
    /// Direction code from start to end, for PressMoveCube: 0 when end is to the right (+x) on the
    /// same row, 1 when it is to the left, 2 when it is straight ahead (+y) in the same column, and
    /// -1 otherwise. These codes are not MoveDirection values. Example: (2,4) to (3,4) gives 0.
    /// </summary>
    private int ComparePoints(Vector2 start, Vector2 end)
    {
        int direction = -1;
        if (start.x < end.x && start.y == end.y)
        {
            direction = 0;
        }
        else if (start.x > end.x && start.y == end.y)
        {
            direction = 1;
        }
        else if (start.x == end.x && end.y > start.y)
        {
            direction = 2;
        }
        return direction;
    }

    /// <summary>
    /// Selects continuous following in Update instead of the per-step slide in GetCurrentPosition.
    /// </summary>
    private bool _smoothFollow = true;
    private float _smoothSpeed = 1f;
    /// <summary>
    /// Slides this transform one unit forward on z over 0.15 s, unless the game is over.
    /// </summary>
    private IEnumerator MoveCameraWithCube()
    {
        if (!_gameOver)
        {
            float time = 0.15f;
            float rate = 1.0f / time;
            float index = 0;
            Vector3 from = transform.position;
            Vector3 to = new Vector3(transform.position.x, transform.position.y, transform.position.z + 1);
            while (index < 1.0f)
            {
                index += rate * Time.deltaTime;
                transform.position = Vector3.Lerp(from, to, index);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Continuous following: eases this transform's z toward 7.5 units behind the character,
    /// closing _smoothSpeed·deltaTime of the gap each frame (about 1.7% at 60 fps). It stops once
    /// _gameOver is set.
    /// </summary>
    void Update()
    {
        if (_smoothFollow == true)
        {
            if (!_gameOver)
            {
                Vector3 desiredPos = new Vector3(transform.position.x, transform.position.y, characterControl.transform.position.z - 7.5f);
                transform.position = Vector3.Lerp(transform.position, desiredPos, _smoothSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Reported in the game-over analytics and reset to 0 in GridLoaderInit.
    /// </summary>
    public ObscuredInt coinsCollected = 0;
    /// <summary>
    /// Percentage chance of lightning on a chunk's first path tile.
    /// </summary>
    private ObscuredInt _lightningProbability = 15;
}
