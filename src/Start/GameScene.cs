/*
 * Builds in code the gameplay scene's objects: the theme manager and two themes, the pool of tiles
 * and pickup effects, the HUD and audio, the flow managers, the camera rig with its grid loader,
 * the player and the scenery. Build.Fill only fills fields that are null or destroyed, so the
 * order matters. Each component gets its hand-made parts first and is filled after, and the
 * ThemeManager is filled before anything reads its blank materials. Objects are linked by
 * assigning fields directly.
 */
using UnityEngine;

/// <summary>
/// Scene 2, "Game Scene": the objects the Unity scene held, made in code because no scene file exists.
/// The theme's materials are made once per build and shared by the tiles and scenery that use them.
/// </summary>
public static class GameScene
{
    public static void Create()
    {
        // The theme manager first: its blank materials are the ones everything below shares.
        GameObject themeObject = new GameObject("ThemeManager");
        // Fill creates the manager's blank materials, such as cloudMaterial, the tile materials
        // and flagBaseColor, which the lines below read. Reading them before Fill would hand out
        // nulls.
        ThemeManager theme = Build.Fill(themeObject.AddComponent<ThemeManager>());
        // Fill has no case for Light, so the light stays null until it is assigned here.
        theme.light = new GameObject("Directional Light").AddComponent<Light>();
        theme.light.transform.rotation = Quaternion.Euler(50, -30, 0);

        // Both themes share the manager's materials but keep their own colours, clouds and
        // drifting objects. The first theme's lists also seed CloudSpawn below.
        theme.themes = new Theme[]
        {
            AddTheme(themeObject, "Meadow",
                new GameObject[] { Cloud("CloudPuffy", theme.cloudMaterial), Cloud("CloudLong", theme.cloudMaterial) },
                new GameObject[] { Drifter("Balloon", theme.backgroundObjectsMaterial), Drifter("Kite", theme.backgroundObjectsMaterial) },
                0x8FD16A, 0x6FBF4E, 0xF2E8A0, 0xE2D27C, 0xFFFFFF, 0xFFF6E5, 0x9A6B3F, 0xFFFFFF,
                0xFFFFFF, 0x7F7F7F, 0x303030, 0xA67C52, 0x404040, 0x101010, 0x9FD8F5),
            AddTheme(themeObject, "Dusk",
                new GameObject[] { Cloud("CloudStorm", theme.cloudMaterial) },
                new GameObject[] { Drifter("Lantern", theme.backgroundObjectsMaterial) },
                0xE38B5B, 0xC96E48, 0xF7C59F, 0xE9A97E, 0xFFF2C0, 0xFFB38A, 0x5B3A6B, 0xFFE08A,
                0xF4C2D7, 0x8F6A8A, 0x402030, 0x6B4E71, 0x3A2A40, 0x1A0F20, 0x4B3F72)
        };

        // The pool: both tile kinds, buffered for a long run, and the pickup effects.
        GameObject[] pieces =
        {
            Prefab("tile_horizontal", theme.tileStraightMaterial), Prefab("tile_vertical", theme.tileStraightMaterial),
            Prefab("tile_bottomRight", theme.tileBentMaterial), Prefab("tile_bottomLeft", theme.tileBentMaterial),
            Prefab("tile_leftTop", theme.tileBentMaterial), Prefab("tile_rightTop", theme.tileBentMaterial)
        };
        // Each pickup material is shared by the pickup prefab the tiles use and by its collection
        // effect in the pool.
        Material gold = new Material("Coin");
        Material spark = new Material("Lightning");
        GameObject coin = Prefab("Coin", gold);
        coin.AddComponent<RotateCoin>();
        GameObject lightning = Prefab("Lightning", spark);
        lightning.AddComponent<RotateCoin>().isLightning = true;

        GameObject confetti = Engine.CreatePrefab("Confetti");
        TotemWinEffect burst = confetti.AddComponent<TotemWinEffect>();
        burst.targetAlpha = 1f;
        burst.fadeInTime = 0.25f;
        burst.waitTime = 0.5f;
        burst.fadeOutTime = 0.5f;
        // Fill never touches value-type fields such as these timings, because their boxed values
        // are never null.
        Build.Fill(burst);

        ObjectPool pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
        // Pool lookups go by prefab name, so PartA and PartB are the names GetObjectForType must
        // be given.
        pool.objectPrefabs = new GameObject[]
        {
            Tile("PartA", theme, theme.tileAMaterial, theme.tileASafeMaterial, pieces, coin, lightning),
            Tile("PartB", theme, theme.tileBMaterial, theme.tileBSafeMaterial, pieces, coin, lightning),
            confetti, Prefab("GetCoin", gold), Prefab("GetLightning", spark)
        };
        // One count per prefab: 120 each for PartA and PartB, 4 for confetti, 4 for GetCoin and 2
        // for GetLightning. defaultBufferAmount would apply only to prefabs past the fifth.
        pool.amountToBuffer = new int[] { 120, 120, 4, 4, 2 };
        pool.defaultBufferAmount = 2;

        // UI: the Canvas UIManager finds, the in-game HUD, and the audio prefab UIManager spawns.
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        GameObject hud = Build.Child(canvas, "GameUI");
        GameUIHandler ui = hud.AddComponent<GameUIHandler>();
        // The best-score holder starts hidden. It is built before Fill, so Fill keeps it instead
        // of adding a fresh child.
        ui.bestScoreHolder = Build.Child(hud, "BestScore", false);
        Build.Label(ui.bestScoreHolder, "BestTitle", "BEST");
        ui.bestScoreText = Build.Label(ui.bestScoreHolder, "BestScoreText", "0");
        // Fill adds the remaining UI parts, such as the score texts, pause button and pause panel,
        // as named children. The lines below fill those parts with text and wiring, so they must
        // run after Fill.
        Build.Fill(ui);
        ui.scoreTitle.text = "SCORE";
        ui.scoreCount.text = "0";
        ui.pauseButton.SetActive(false);
        ui.pauseGameUI.SetActive(false);
        Build.Label(ui.pauseGameUI, "Title", "PAUSED");
        // None of these objects has a Slider or Button yet, so Wire adds a Button and points its
        // click at the named GameUIHandler method.
        Build.Wire(ui.pauseButton, ui, "PauseGame");
        Build.Wire(Build.Child(ui.pauseGameUI, "ResumeButton"), ui, "PauseGame");
        Build.Wire(Build.Child(ui.pauseGameUI, "MenuButton"), ui, "BackToMenu");
        Build.Child(hud, "GooglePlayIcon").AddComponent<IconPlatformToggle>().isGoogle = true;
        Build.Child(hud, "GameCentreIcon").AddComponent<IconPlatformToggle>().isIos = true;

        GameObject audioPrefab = Engine.CreatePrefab("AudioHandler");
        AudioSource music = Build.Child(audioPrefab, "Music").AddComponent<AudioSource>();
        AudioSource soundFx = Build.Child(audioPrefab, "SoundFx").AddComponent<AudioSource>();
        // The sources are assigned before Fill because Blank has no case for AudioSource, so Fill
        // would leave these fields null.
        AudioHandler audio = audioPrefab.AddComponent<AudioHandler>();
        audio.music = music;
        audio.soundFx = soundFx;
        Build.Fill(audio);
        new GameObject("UIManager").AddComponent<UIManager>().audioHandler = audioPrefab;

        GameObject flow = new GameObject("GameFlowManager");
        flow.AddComponent<GameFlowManager>();
        flow.AddComponent<TimedGift>();

        // The camera rig follows the character; the grid, clouds and backdrop travel with it.
        GameObject rig = new GameObject("CameraRig");
        // The rig is at x 2 like the player and 7.5 units back. The camera sits 7 higher and tilts
        // 45 degrees down, so its view line meets the ground 7 ahead, at z -0.5, just short of the
        // player at z 0.
        rig.transform.position = new Vector3(2, 0, -7.5f);
        GameObject view = Build.Child(rig, "Main Camera", new Vector3(0, 7, 0));
        view.transform.localRotation = Quaternion.Euler(45, 0, 0);
        view.AddComponent<Camera>();
        // The grid loader is filled only after its UI and character are assigned further down, so
        // Fill keeps them.
        GridLoader grid = rig.AddComponent<GridLoader>();

        GameObject player = new GameObject("CharacterParent");
        player.transform.position = new Vector3(2, 0, 0);
        MoveCube cube = player.AddComponent<MoveCube>();
        cube.character = Build.Child(player, "Character");
        cube.RotateDummy = Build.Child(player, "RotateDummy");
        cube.gridLoader = grid;
        // character and RotateDummy are set first, so Fill adds only what MoveCube still lacks.
        Build.Fill(cube);
        player.AddComponent<SwipeDetector>().cube = cube;
        // The collider goes on the character child, not on the parent, and gets the same grid
        // loader.
        cube.character.AddComponent<PlayerCollider>().loader = grid;

        grid.gameUI = ui;
        grid.characterControl = cube;
        Build.Fill(grid);

        // A bare marker at (2, 1, 1), one unit above and ahead of the player's start. No field
        // here points to it.
        new GameObject("PrizeSpawn").transform.position = new Vector3(2, 1, 1);

        // Scenery beside the path.
        GameObject ball = Prefab("CannonBall", theme.backgroundObjectsMaterial);
        // The ball's settings are put on the prefab, so copies made from it carry them too.
        ball.AddComponent<CannonBall>().leftCannon = true;
        ball.AddComponent<DestroyPickup>().delayTime = 8f;

        CloudSpawn clouds = Build.Child(rig, "CloudSpawn").AddComponent<CloudSpawn>();
        // CloudSpawn is a child of the rig, so these local points move with the camera. There are
        // four cloud spots, two special spots and two platform spots 3 units below.
        clouds.cloudPos = Points(clouds.gameObject, "CloudPos", new Vector3(-10, 3, 35), new Vector3(10, 4, 40), new Vector3(-12, 5, 50), new Vector3(12, 2, 45));
        clouds.specialSpawnLocations = Points(clouds.gameObject, "SpecialPos", new Vector3(-11, 6, 38), new Vector3(11, 7, 44));
        clouds.floatingPlatformSpawnLocations = Points(clouds.gameObject, "PlatformPos", new Vector3(-10, -3, 36), new Vector3(10, -3, 40));
        // Platform adds a cannon only when given a ball, so only the second platform gets one.
        clouds.platforms = new GameObject[]
        {
            Platform("FloatingPlatform", theme.floatingPlatformMaterial, null),
            Platform("CannonPlatform", theme.floatingPlatformMaterial, ball)
        };
        // Spawning starts with the first theme's items. theme.cloudSpawn gives the theme manager a
        // link to this spawner.
        clouds.clouds = theme.themes[0].cloudItems;
        clouds.specialSpawnItems = theme.themes[0].specialSpawnItems;
        theme.cloudSpawn = clouds;

        // Placed 10 up and 60 ahead on the rig, so the backdrop stays at the same distance as the
        // rig moves.
        GameObject sky = Build.Child(rig, "Background", new Vector3(0, 10, 60));
        Build.Model(sky, theme.backgroundMaterial);
        StarScroller stars = sky.AddComponent<StarScroller>();
        stars.scrollSpeedx = 0.005f;
        stars.scrollSpeedy = 0.01f;

        GameObject beacon = Build.Child(rig, "Beacon", new Vector3(-12, -2, 45));
        BackgroundCyle cycle = beacon.AddComponent<BackgroundCyle>();
        cycle.objects = new GameObject[3];
        for (int i = 0; i < cycle.objects.Length; i++)
        {
            // Only Frame0 starts active, through the i == 0 argument. All three frames share the
            // background objects material.
            cycle.objects[i] = Build.Model(Build.Child(beacon, "Frame" + i, i == 0), theme.backgroundObjectsMaterial).gameObject;
        }
        cycle.animationDelayTime = 0.4f;

        GameObject home = new GameObject("HomePlate");
        // At x 2 like the player, 0.22 below the rig's height and one unit behind the player's
        // start.
        home.transform.position = new Vector3(2, -0.22f, -1);
        SetHomePlate plate = home.AddComponent<SetHomePlate>();
        // The flag is a prefab asset, and the FlagPosition child sits 0.5 above the plate.
        plate.flagObject = Prefab("HomeFlag", theme.flagBaseColor);
        plate.position = Build.Child(home, "FlagPosition", new Vector3(0, 0.5f, 0)).transform;
        plate.pathObj = Build.Model(Build.Child(home, "Path"), theme.tileStraightMaterial).gameObject;
    }

    /// <summary>
    /// A pooled tile with every part TilePos uses: the path pieces, coin and lightning are assets it
    /// instantiates; the flag, lit-up and enter effect are hidden children.
    /// </summary>
    static GameObject Tile(string name, ThemeManager theme, Material original, Material safe, GameObject[] pieces, GameObject coin, GameObject lightning)
    {
        // MarkerPos sits 0.51 above the tile root and ConfettiSpawnPos 1 above it. Flag, LitUp and
        // EnterTile start inactive.
        GameObject root = Engine.CreatePrefab(name);
        Transform flag = Build.Model(Build.Child(root, "Flag", false), theme.flagBaseColor).transform;
        Transform marker = Build.Child(root, "MarkerPos", new Vector3(0, 0.51f, 0)).transform;
        GameObject litUp = Build.Model(Build.Child(root, "LitUp", false), theme.tileStraightMaterial).gameObject;
        Transform confetti = Build.Child(root, "ConfettiSpawnPos", new Vector3(0, 1, 0)).transform;
        MeshRenderer glow = Build.Model(Build.Child(root, "EnterTile", false), theme.pathEnterEffect);
        // PulseEffect gets the glow's renderer directly, since both are on the same object.
        glow.gameObject.AddComponent<PulseEffect>().rend = glow;

        TilePos tile = root.AddComponent<TilePos>();
        // The tile root draws the tile itself, starting with its normal material. The safe
        // material is kept alongside it.
        tile.thisTileRenderer = Build.Model(root, original);
        tile.originalMaterial = original;
        tile.safePlatMaterial = safe;
        tile.flagObject = flag;
        tile.markerPos = marker;
        tile.litUp = litUp;
        tile.confettiSpawnPos = confetti;
        tile.enterTile = glow.gameObject;
        // pieces is read in the order Create builds it: horizontal, vertical, then the four bends.
        tile.tile_horizontal = pieces[0];
        tile.tile_vertical = pieces[1];
        tile.tile_bottomRight = pieces[2];
        tile.tile_bottomLeft = pieces[3];
        tile.tile_leftTop = pieces[4];
        tile.tile_rightTop = pieces[5];
        tile.coin = coin;
        tile.lightning = lightning;
        // Fill runs last, so every part set above stays and only fields TilePos still lacks are
        // filled.
        return Build.Fill(tile).gameObject;
    }

    /// <summary>
    /// A theme on a child of the theme manager. Colours as 0xRRGGBB, in order: tile A, tile B, safe A,
    /// safe B, path, camera tint, flag base, enter effect, cloud, cloud spec, cloud emission, platform,
    /// platform spec, platform emission, background tint.
    /// </summary>
    static Theme AddTheme(GameObject manager, string name, GameObject[] clouds, GameObject[] specials, params int[] c)
    {
        // Each theme is a child of the manager, named after the theme, such as Meadow or Dusk.
        Theme theme = Build.Child(manager, name).AddComponent<Theme>();
        // The sky texture is a blank 1×1 named after the theme, for example "Meadow Sky".
        theme.backgroundTexture = new Texture2D(1, 1);
        theme.backgroundTexture.name = name + " Sky";
        // Colours are read by fixed position, so each call needs at least 15 values; fewer throws
        // IndexOutOfRangeException.
        theme.tileAColor = Rgb(c[0]);
        theme.tileBColor = Rgb(c[1]);
        theme.tileASafeColor = Rgb(c[2]);
        theme.tileBSafeColor = Rgb(c[3]);
        theme.tilePathColor = Rgb(c[4]);
        theme.cameraTint = Rgb(c[5]);
        theme.flagBasePlatform = Rgb(c[6]);
        theme.tileEnterEffect = Rgb(c[7]);
        theme.cloudColor = Rgb(c[8]);
        theme.cloudSpec = Rgb(c[9]);
        theme.cloudEmmission = Rgb(c[10]);
        theme.platformColor = Rgb(c[11]);
        theme.platformSpec = Rgb(c[12]);
        theme.platformEmmission = Rgb(c[13]);
        theme.backgroundTintColor = Rgb(c[14]);
        theme.cloudItems = clouds;
        theme.specialSpawnItems = specials;
        return Build.Fill(theme);
    }

    static Color32 Rgb(int rgb)
    {
        // Each byte cast keeps the low 8 bits after the shift, so 0x123456 gives red 0x12, green
        // 0x34 and blue 0x56, with alpha always 255.
        return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
    }

    static GameObject Cloud(string name, Material material)
    {
        // A plain model prefab with CloudMove added.
        GameObject cloud = Prefab(name, material);
        cloud.AddComponent<CloudMove>();
        return cloud;
    }

    /// <summary>
    /// A drifting background asset: BackgroundObject moving it and spinning its model child.
    /// </summary>
    static GameObject Drifter(string name, Material material)
    {
        // The model is a child, so localSpin points at it rather than at the root that
        // BackgroundObject moves.
        GameObject root = Engine.CreatePrefab(name);
        MeshRenderer model = Build.Model(Build.Child(root, "Model"), material);
        BackgroundObject drift = root.AddComponent<BackgroundObject>();
        drift.localSpin = model.transform;
        drift.localSpinSpeed = 20f;
        return root;
    }

    static GameObject Platform(string name, Material material, GameObject cannonBall)
    {
        GameObject platform = Drifter(name, material);

        // With a ball, the platform gets a cannon: a model child 1 up with its firing point 0.6
        // right and 0.2 up, using the platform's material.
        if (cannonBall != null)
        {
            GameObject barrel = Build.Child(platform, "Cannon", new Vector3(0, 1, 0));
            Build.Model(barrel, material);
            Cannon cannon = barrel.AddComponent<Cannon>();
            cannon.fireTransform = Build.Child(barrel, "FireTransform", new Vector3(0.6f, 0.2f, 0)).transform;
            cannon.cannonBall = cannonBall;
        }

        return platform;
    }

    static Transform[] Points(GameObject parent, string name, params Vector3[] positions)
    {
        // One child per position, named with the index, such as CloudPos0 to CloudPos3. Positions
        // are local to the parent.
        Transform[] points = new Transform[positions.Length];

        for (int i = 0; i < positions.Length; i++)
        {
            points[i] = Build.Child(parent, name + i, positions[i]).transform;
        }

        return points;
    }

    static GameObject Prefab(string name, Material material)
    {
        // The renderer goes on the prefab root itself, not on a child.
        return Build.Model(Engine.CreatePrefab(name), material).gameObject;
    }
}
