/*
 * Boot walks the command line for three flag-value pairs, installs a rewarded-video ad as
 * AdVendor.Video, registers three scene builders, the UI prefabs and the console's popup openers,
 * and then loads scene 0. Main then hands the process to Engine's console loop on standard input
 * and output. The scene 1 builder assembles the character-select root and its camera. It then adds
 * one Character prefab per entry of Animals, after a leading Random one.
 */
using System;
using UnityEngine;
using Ads;

/// <summary>
/// The game's start: reads the options, sets up the video ads, registers the scenes and the Resources
/// prefabs, loads the boot scene and reads typed commands. Scenes 0 and 1 are built here.
/// </summary>
public static class GameStart
{
    /// <summary>
    /// The order fixes ids and slots: Animals[i] gets id i and slot i + 1 of the select list.
    /// Indices divisible by 5 are built animated, which gives eight: Bunny, Cow, Panda, Penguin,
    /// Zebra, Deer, Turtle and Camel.
    /// </summary>
    static readonly string[] Animals =
    {
        "Bunny", "Fox", "Pig", "Cat", "Dog", "Cow", "Sheep", "Chicken", "Duck", "Frog",
        "Panda", "Koala", "Lion", "Tiger", "Bear", "Penguin", "Owl", "Monkey", "Elephant", "Giraffe",
        "Zebra", "Horse", "Goat", "Mouse", "Raccoon", "Deer", "Wolf", "Hippo", "Rhino", "Crocodile",
        "Turtle", "Squirrel", "Hedgehog", "Beaver", "Kangaroo", "Camel", "Llama", "Walrus", "Seal", "Flamingo"
    };

    public static void Main(string[] args)
    {
        Boot(args);
        Engine.RunConsole(Console.In, Console.Out);
    }

    public static void Boot(string[] args)
    {
        // The bound i + 1 < args.Length keeps args[++i] in range, so a flag in last place with no
        // value is ignored, and unmatched words are skipped one at a time. A platform name that is
        // not a RuntimePlatform member makes Enum.Parse throw, and a non-numeric seed makes
        // int.Parse throw.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            switch (args[i])
            {
                case "--platform": Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
                case "--installer": Engine.InstallerName = args[++i]; break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
            }
        }

        AdVendor.Video = new AdNetwork.RewardedVideoAd();
        AdVendor.Video.Init("rewarded-video");
        // Registering before LoadScene(0) means the builder for scene 0 is already known when the
        // boot scene is loaded.
        Register();
        Engine.LoadScene(0);
    }

    public static void Register()
    {
        Engine.RegisterScene(0, "Boot", BootScene);
        Engine.RegisterScene(1, "Character Select", CharacterSelectScene);
        Engine.RegisterScene(2, "Game Scene", GameScene.Create);
        UiPrefabs.Register();

        // The popups that no code of the game opens, for the console's open.
        foreach (string popup in new[] { "EarnCoinsPopUpState", "FreeGiftPopUpState", "MMRCrossPromoPopUpState", "WRTCrossPromoPopUpState",
            "ForestHomeCrossPromoPopUpState", "HammerTimeCrossPromoPopUpState", "SignInToGameCentrePopUp", "LinkToGameServicesPopUp", "OptionsPopup" })
        {
            // Since C# 5 a foreach variable is fresh on each pass, so every lambda captures its
            // own popup name rather than the last one.
            Engine.RegisterOpen(popup, () => UIManager.Instance.OpenPopup(popup));
        }

        // OptionsState goes through Open, not OpenPopup like the names above.
        Engine.RegisterOpen("OptionsState", () => UIManager.Instance.Open("OptionsState"));
    }

    static void BootScene()
    {
        GameObject server = new GameObject("ServerInitialization");
        server.AddComponent<ServerInitialization>();
        server.AddComponent<PlayTimeTracker>();
        new GameObject("Purchase").AddComponent<Purchase>();
    }

    static void CharacterSelectScene()
    {
        GameObject root = new GameObject("CharacterSelect");
        CharacterSelectControl control = root.AddComponent<CharacterSelectControl>();
        CharacterOwnership ownership = root.AddComponent<CharacterOwnership>();
        ownership._unlockedMaterial = new Material("UnlockedMaterial");

        GameObject cameraObject = Build.Child(root, "CharacterCamera", new Vector3(1.5f, 1f, -6f));
        Camera camera = cameraObject.AddComponent<Camera>();
        MoveCamera moveCamera = cameraObject.AddComponent<MoveCamera>();
        moveCamera.characterSelect = control;

        control.characterCamera = camera;
        control.moveCamera = moveCamera;
        control.followCurve = Build.Linear();
        // This gives 41 slots: slot 0 is the Random entry with id -1, then one slot per animal.
        control.characters = new Character[Animals.Length + 1];
        control.characters[0] = CharacterPrefab("Random", -1, "random", false);

        for (int i = 0; i < Animals.Length; i++)
        {
            // The purchase id is the lower-cased name, so "Elephant" becomes "elephant".
            control.characters[i + 1] = CharacterPrefab(Animals[i], i, Animals[i].ToLower(), i % 5 == 0);
        }
    }

    /// <summary>
    /// An asset prefab of one selectable character: a model with a renderer and an Animator, and for
    /// the animated ones a few hidden pose children the character cycles through.
    /// </summary>
    static Character CharacterPrefab(string animalName, int id, string purchaseId, bool animated)
    {
        GameObject prefab = Engine.CreatePrefab(animalName);
        GameObject model = Build.Child(prefab, "Model");
        Build.Model(model, new Material(animalName));
        model.AddComponent<Animator>();
        // Unanimated characters get an empty array, not null, so animationStates is always set.
        GameObject[] poses = new GameObject[animated ? 3 : 0];

        for (int i = 0; i < poses.Length; i++)
        {
            poses[i] = Build.Child(prefab, "Pose" + i, false);
        }

        Character character = prefab.AddComponent<Character>();
        character.animalName = animalName;
        character.id = id;
        character.purchaseId = purchaseId;
        character.hasAnimation = animated;
        character.animationDelayTime = 0.4f;
        character.animationStates = poses;
        return Build.Fill(character);
    }
}
