/*
 * These tests play full runs through the Engine input layer: key hops through Game helpers, taps,
 * swipes, key presses and application pause. They check the state of the GridLoader.Instance grid,
 * the on-screen texts and the persisted score. Touch chooses a tap or a swipe from the x of the
 * next path tile, OnPath hops until the player leaves the home base, and BackOnLanding waits out
 * the game-over sequence. Separate tests cover scoring, three ways of pausing, the three game-over
 * causes, section building and the lightning run, the new-best title, theme colours, and scenery
 * animation.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Server;
using UnityEngine;
using Xunit;

public class RunTests
{
    static GridLoader Grid
    {
        get { return GridLoader.Instance; }
    }

    /// <summary>A finger toward the next path tile: a tap hops forward, a swipe sideways. True for a swipe.</summary>
    static bool Touch()
    {
        Vector2 here = Grid.currentTilePosition;
        // dx is the next path tile's x minus the player's x. An empty path counts as straight
        // ahead.
        float dx = Game.PathAhead.Count == 0 ? 0 : Game.PathAhead[0].x - here.x;

        if (dx == 0)
        {
            Engine.Tap(540, 960);
        }
        else
        {
            // The swipe runs 400 px right or left of the touch point, following the sign of dx.
            Engine.Swipe(540, 960, dx > 0 ? 940 : 140, 960);
        }

        // The short wait lets the hop finish before the caller reads the position.
        Engine.Wait(0.2f);
        return dx != 0;
    }

    /// <summary>Along the path until the player stands on a path tile.</summary>
    static void OnPath()
    {
        // Hops are repeated until onHomeBase turns false.
        while (Grid.onHomeBase)
        {
            Game.FollowPath();
        }
    }

    /// <summary>The game over has played out: the landing screen shows that last score.</summary>
    static void BackOnLanding(int lastScore)
    {
        // Eight seconds covers the game-over sequence. On failure, the screen dump is passed as
        // the assert message.
        Engine.Wait(8);
        Assert.True(Game.Showing("LandingState"), Game.Screen);
        Assert.Equal(lastScore.ToString(), Game.Text("lastScore"));
    }

    static void AssertPaused(bool paused)
    {
        // Paused means three things at once: timeScale is 0, the PAUSED text is shown and the
        // pause button is hidden. Resumed means the reverse of all three.
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
        Assert.Equal(paused, Game.Screen.Contains("PAUSED"));
        Assert.Equal(!paused, Game.Screen.Contains("pauseButton"));
    }

    static bool Same(Color color, Color32 themed)
    {
        // The Color32 is converted to Color and then compared exactly.
        return color.Equals((Color)themed);
    }

    static string[] Found(string name)
    {
        // FindObjects returns one object per line, and only the lines that mention the name are
        // kept.
        return Engine.FindObjects(name).Split(Environment.NewLine).Where(l => l.Contains(name)).ToArray();
    }

    [Fact]
    public void ARunHopsByKeysTapsAndSwipesCountsTheScoreAndSavesIt()
    {
        Game.Boot();
        Game.Play();
        int score = 0, taps = 0, swipes = 0;

        // The loop stops after at most 40 hops, and only once two key hops, at least one tap and
        // at least one swipe have happened.
        for (int hop = 0; hop < 40 && (hop < 2 || taps == 0 || swipes == 0); hop++)
        {
            Vector2 here = Grid.currentTilePosition;
            // The next path tile is captured before the hop. Score rises only when the hop lands
            // on that tile.
            Vector2? next = Game.PathAhead.Count > 0 ? Game.PathAhead[0] : null;

            if (hop < 2)
            {
                Game.FollowPath();
            }
            else if (Touch())
            {
                swipes++;
            }
            else
            {
                taps++;
            }

            // Every hop, whether by key, tap or swipe, must move the player.
            Assert.NotEqual(here, Grid.currentTilePosition);
            score += Grid.currentTilePosition == next ? 1 : 0;
            Assert.Equal(score.ToString(), Game.Text("scoreCount"));
        }

        Assert.True(taps > 0 && swipes > 0 && score > 2);
        Game.HopOffPath();
        Assert.True(Grid._gameOver);
        BackOnLanding(score);
        // This is the first run, so the best score equals the run's score.
        Assert.Equal(score.ToString(), Game.Text("bestScore"));

        Game.Restart();
        // After restart, the score must be kept in three places: the user's highScore, the
        // LastScore pref and the lastScore text.
        Assert.Equal(score, (int)UserAssistant.LocalUser.highScore);
        Assert.Equal(score, ObscuredPrefs.GetInt("LastScore"));
        Assert.Equal(score.ToString(), Game.Text("lastScore"));
    }

    [Fact]
    public void PauseAndResumeByTheButtonTheBackKeyAndTheAppPausingThenBackToMenu()
    {
        Game.Boot();
        Game.Play();
        AssertPaused(false);
        // The back-to-menu button exists during play.
        Assert.NotNull(Engine.Click("GameUIHandler.BackToMenu"));

        Game.Click("GameUIHandler.PauseGame");
        AssertPaused(true);
        Game.Click("GameUIHandler.PauseGame");
        AssertPaused(false);
        Engine.Wait(0.2f);

        Engine.PressKey(KeyCode.Escape);
        AssertPaused(true);
        Engine.PressKey(KeyCode.Escape);
        AssertPaused(false);
        Engine.Wait(0.2f);

        // Pausing the application pauses the game. Returning from the application pause leaves the
        // game paused until the player acts.
        Engine.ApplicationPause(true);
        AssertPaused(true);
        Engine.ApplicationPause(false);
        AssertPaused(true);

        // Going back to the menu from pause shows the landing screen and sets timeScale back to 1.
        Game.Click("GameUIHandler.BackToMenu");
        Engine.Wait(1);
        Assert.True(Game.Showing("LandingState"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseStopsGameTimeAndTheFallingTilesAndResumeRestoresThem()
    {
        Game.Boot();
        Game.Play();
        OnPath();
        Vector2 here = Grid.currentTilePosition;
        // The tile under the player is taken from the first chunk's tiles, keyed by grid position.
        TilePos under = Grid.GridChunks[0].Tiles[here];

        Game.Click("GameUIHandler.PauseGame");
        float time = Time.time;
        // During five paused seconds and a tap, game time stays frozen, the tile stays up and the
        // player does not move.
        Engine.Wait(5);
        Engine.Tap(540, 960);
        Assert.Equal(time, Time.time);
        Assert.False(under.tileFallen);
        Assert.Equal(here, Grid.currentTilePosition);

        Game.Click("GameUIHandler.PauseGame");
        // After resuming, more than 3 seconds of game time pass, and the tile under the idle
        // player falls.
        Engine.Wait(4);
        Assert.True(Time.time > time + 3);
        Assert.True(under.tileFallen);
    }

    [Fact]
    public void GameOverOffTheEdgeOnAWrongTileAndWhenTheTileCollapses()
    {
        Game.Boot();
        Game.Play();

        // Key hops continue until the player stands off the home base on edge column 0 or 4, for
        // at most 60 hops.
        for (int i = 0; i < 60 && (Grid.onHomeBase || Grid.currentTilePosition.x is > 0 and < 4); i++)
        {
            Game.FollowPath();
        }

        int score = Grid.GetScore();
        // The hop goes outward from the edge: left at x = 0, right at x = 4.
        string log = Game.Log(() => Game.Hop(Grid.currentTilePosition.x == 0 ? KeyCode.LeftArrow : KeyCode.RightArrow));
        Assert.Contains("Game Over : Off Edge", log);
        // The score is frozen at its value from before the fatal hop.
        HopsAfterTheGameOverDoNotCount(score);

        Game.Play();
        // A wrong-path game over must log only its own cause and score 0.
        log = Game.Log(Game.HopOffPath);
        Assert.Contains("Game Over : Wrong Path", log);
        Assert.DoesNotContain("Off Edge", log);
        HopsAfterTheGameOverDoNotCount(0);

        Game.Play();
        OnPath();
        TilePos under = Grid.GridChunks[0].Tiles[Grid.currentTilePosition];
        Engine.Wait(0.25f);
        // was holds the tile's height in the previous frame. shaking adds up the frame time in
        // which the still-standing tile moved.
        float start = Time.time, was = under.transform.position.y, shaking = 0;
        log = "";

        // Once the landing's bounce has played, the tile stands still until it shakes, then falls.
        while (!log.Contains("Game Over : Tile Collapse") && Time.time < start + 5)
        {
            log += Game.Log(Engine.Frame);
            shaking += !under.tileFallen && under.transform.position.y != was ? Time.deltaTime : 0;
            was = under.transform.position.y;
        }

        Assert.Contains("Game Over : Tile Collapse", log);
        // The tile must shake for more than 0.15 s before it collapses.
        Assert.True(shaking > 0.15f, "the tile fell after shaking " + shaking + " s");
        // OnPath stopped on one path tile, so the score is 1.
        HopsAfterTheGameOverDoNotCount(1);
    }

    static void HopsAfterTheGameOverDoNotCount(int score)
    {
        // Two hops after the game over must leave the score unchanged.
        Game.FollowPath();
        Game.FollowPath();
        Assert.Equal(score.ToString(), Game.Text("scoreCount"));
        BackOnLanding(score);
    }

    [Fact]
    public void ASectionClearedOnFootOrByLightningBuildsTheNext()
    {
        Game.Boot();
        Game.Play();
        // Chunk 0 is the starting section and chunk 1 is the one the player enters next.
        GridLoader.GridChunk first = Grid.GridChunks[0], entered = Grid.GridChunks[1];

        // Hops continue until a third chunk has been built.
        while (Grid.GridChunks.Count == 2)
        {
            Game.FollowPath();
        }

        GridLoader.GridChunk built = Grid.GridChunks[2];
        // The player stands at the first section's dismount target, on the home base, level with
        // the entered section's start plates, all of them safe. The new section starts with 5 safe
        // plates.
        Assert.Equal(first.dismountTarget, Grid.currentTilePosition);
        Assert.True(Grid.onHomeBase && entered.startTiles.All(t => t.IsSafePlate() && t.TilePosition.y == Grid.currentTilePosition.y));
        Assert.Equal(5, built.startTiles.Count(t => t.IsSafePlate() && t.TilePosition.y == built.chunkStartY));
        Engine.Wait(1);
        // One second later, every tile of the first section has fallen.
        Assert.True(first.objects.All(t => t.tileFallen));

        // Hops continue until the next path tile lies straight ahead, so Touch below taps onto it.
        while (Game.PathAhead[0].x != Grid.currentTilePosition.x)
        {
            Game.FollowPath();
        }

        TilePos bolt = entered.Tiles[Game.PathAhead[0]];
        bolt.SpawnLightning();
        Assert.True(bolt.hasLightning);
        // The lightning run is expected to score every remaining path tile of the section.
        int score = Grid.GetScore() + Game.PathAhead.Count;
        Touch();

        // A finger pressed during the lightning's run and lifted after it hops nowhere.
        Engine.TouchDown(new Vector2(540, 960));
        Engine.Wait(3);
        Engine.TouchUp(new Vector2(540, 1500));
        Engine.Wait(0.2f);
        // The run ends at the dismount target with the full score and a fourth chunk built. The
        // game is not over and input is accepted again.
        Assert.Equal(entered.dismountTarget, Grid.currentTilePosition);
        Assert.Equal(score, Grid.GetScore());
        Assert.Equal(4, Grid.GridChunks.Count);
        Assert.False(Grid._gameOver || Grid.characterControl.IgnoreInputCheck());

        // The next section is built from the pooled tiles of the first: only its first path tile is marked as path.
        while (Grid.GridChunks.Count == 4)
        {
            Game.FollowPath();
        }

        // The slot of the dropped first section is null.
        Assert.Null(Grid.GridChunks[0]);
        Assert.True(Grid.GridChunks[4].firstTile.IsPath());
        // Exactly one tile of the new section is marked as path.
        Assert.Equal(1, Grid.GridChunks[4].objects.Count(t => t.IsPath()));
    }

    [Fact]
    public void ANewBestIsTitledInGameSavedAndShownOnLanding()
    {
        Game.Boot();
        // A best of 2 is set and reloaded before the run starts.
        UserAssistant.SetHighScore(2);
        Game.Restart();
        Game.Play();

        while (Grid.GetScore() < 2)
        {
            Game.FollowPath();
        }

        // A score equal to the best keeps the SCORE title. Passing it, at 3, switches the title to
        // NEW BEST!.
        Assert.Equal("SCORE", Game.Text("scoreTitle"));
        Game.FollowPath();
        Assert.Equal("NEW BEST!", Game.Text("scoreTitle"));
        Game.HopOffPath();
        BackOnLanding(3);
        Assert.Equal("3", Game.Text("bestScore"));

        Game.Restart();
        Assert.Equal(3, (int)UserAssistant.LocalUser.highScore);
        Assert.Equal("3", Game.Text("bestScore"));
        Game.Play();
        OnPath();
        Game.HopOffPath();
        // A later run scoring 1 leaves the best at 3.
        BackOnLanding(1);
        Assert.Equal("3", Game.Text("bestScore"));
    }

    [Fact]
    public void TheThemeColoursTheMaterialsAndPicksTheClouds()
    {
        Game.Boot();
        ThemeManager manager = GameObject.Find("ThemeManager").GetComponent<ThemeManager>();
        // Single finds the one theme whose tile A colour matches the material. It fails if no
        // theme or more than one theme matches.
        Theme theme = manager.themes.Single(t => Same(manager.tileAMaterial.color, t.tileAColor));

        Assert.True(Same(manager.tileBMaterial.color, theme.tileBColor) && Same(manager.tileASafeMaterial.color, theme.tileASafeColor)
            && Same(manager.tileBSafeMaterial.color, theme.tileBSafeColor) && Same(manager.tileStraightMaterial.color, theme.tilePathColor)
            && Same(manager.tileBentMaterial.color, theme.tilePathColor) && Same(manager.light.color, theme.cameraTint)
            && Same(manager.cloudMaterial.color, theme.cloudColor) && Same(manager.floatingPlatformMaterial.color, theme.platformColor)
            && Same(manager.backgroundObjectsMaterial.color, theme.backgroundTintColor));
        Assert.Same(theme.backgroundTexture, manager.backgroundMaterial.mainTexture);
        // Safe plates in the first chunk must use a safe A or B material. Every other tile uses a
        // plain A or B material.
        Assert.All(Grid.GridChunks[0].objects, t => Assert.Contains(t.thisTileRenderer.sharedMaterial, t.IsSafePlate()
            ? new[] { manager.tileASafeMaterial, manager.tileBSafeMaterial } : new[] { manager.tileAMaterial, manager.tileBMaterial }));

        // The cloud spawner uses the theme's own lists, compared by reference.
        Assert.Same(theme.cloudItems, manager.cloudSpawn.clouds);
        Assert.Same(theme.specialSpawnItems, manager.cloudSpawn.specialSpawnItems);
        // At least three clones of this theme's clouds must exist, and none from any other theme.
        Assert.True(theme.cloudItems.Sum(c => Found(c.name + "(Clone)").Length) >= 3);
        Assert.Empty(manager.themes.Where(t => t != theme).SelectMany(t => t.cloudItems).SelectMany(c => Found(c.name + "(Clone)")));
    }

    [Fact]
    public void TheSceneryDriftsCyclesScrollsFiresAndPlaysItsEffects()
    {
        Game.Boot();
        string cloud = Grid.GetComponentInChildren<CloudSpawn>().clouds[0].name + "(Clone)";
        Transform drifting = GameObject.Find(cloud).transform;
        Vector3 cloudAt = drifting.position;
        string platform = Found("Platform(Clone)")[0];
        // Exactly one of Frame0 to Frame2 exists at the start.
        int clouds = Found(cloud).Length, frame = Enumerable.Range(0, 3).Single(i => GameObject.Find("Frame" + i) != null);
        Material sky = GameObject.Find("Background").GetComponent<MeshRenderer>().sharedMaterial;
        Vector2 offset = sky.GetTextureOffset("_MainTex");

        Engine.Wait(0.4f);
        // After 0.4 s the next frame is shown, wrapping from 2 to 0, and the background texture
        // has scrolled.
        Assert.NotNull(GameObject.Find("Frame" + (frame + 1) % 3));
        Assert.Null(GameObject.Find("Frame" + frame));
        Assert.NotEqual(offset, sky.GetTextureOffset("_MainTex"));

        // The test waits up to 60 seconds for a cannon ball to appear.
        for (int i = 0; i < 60 && GameObject.Find("CannonBall(Clone)") == null; i++)
        {
            Engine.Wait(1);
        }

        Transform ball = GameObject.Find("CannonBall(Clone)").transform;
        Vector3 ballAt = ball.position;
        Engine.Wait(0.5f);
        // The ball moves right, the cloud drifts left, the first platform entry changes, and more
        // clouds have spawned.
        Assert.True(ball.position.x > ballAt.x);
        Assert.True(drifting.position.x < cloudAt.x && Found("Platform(Clone)")[0] != platform);
        Assert.True(Found(cloud).Length > clouds);

        Game.Play();
        TilePos later = Grid.GridChunks[1].firstTile;
        later.SpawnLightning();
        // The lightning on the second chunk's first tile has a RotateCoin child, and that child
        // turns within 0.2 s.
        Transform bolt = later.GetComponentInChildren<RotateCoin>().transform;
        Quaternion turned = bolt.rotation;
        Engine.Wait(0.2f);
        Assert.NotEqual(turned, bolt.rotation);

        while (Grid.GridChunks.Count == 2)
        {
            Game.FollowPath();
        }

        // On entering a new section, some enter tile pulses with alpha below 0.5. One second
        // later, all enter tiles are hidden.
        Assert.Contains(Grid.GridChunks[1].startTiles, t => t.enterTile.activeSelf && t.enterTile.GetComponent<PulseEffect>().rend.material.color.a < 0.5f);
        Engine.Wait(1);
        Assert.DoesNotContain(Grid.GridChunks[1].startTiles, t => t.enterTile.activeSelf);
    }
}
