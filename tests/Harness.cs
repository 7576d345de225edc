using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as its start does, on a fresh save folder, and plays it as a player would:
/// keys, taps, buttons and time passing, reading what the screen shows.
/// </summary>
public static class Game
{
    public static string DataPath;

    // Hops along the path since the start: a loop that follows the path fails instead of running forever.
    static int _pathHops;

    /// <summary>A first start on a new save folder, up to the landing screen.</summary>
    public static void Boot(params string[] args)
    {
        DataPath = Path.Combine(Path.GetTempPath(), "hop-tests", Guid.NewGuid().ToString("N"));
        Restart(args);
    }

    /// <summary>The game started again on the same save folder, as after the app was closed.</summary>
    public static void Restart(params string[] args)
    {
        Engine.Reset();
        _pathHops = 0;
        Application.persistentDataPath = DataPath;
        ForgetProcessState();
        GameStart.Boot(args.Concat(new[] { "--seed", "7" }).ToArray());
        Engine.Wait(2);
    }

    // What a new process would not remember: the static state of the game's and the services' classes.
    static void ForgetProcessState()
    {
        Set(typeof(GameService), "_completedCallbacks", 0);
        Set(typeof(GameService), "IsLoggedIn", false);
        Set(typeof(Achievements), "Initialised", false);
        Set(typeof(LANTAVAN.Server.UserAssistant), "CurrencyUpdatedEvent", null);

        foreach (Type t in new[] { typeof(Unibiller), typeof(iCloudManager) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                f.SetValue(null, null);
            }
        }

        NotificationManager.CancelLocalNotifcations();
    }

    public static void Set(Type type, string name, object value)
    {
        PropertyInfo p = type.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        if (p != null)
        {
            p.SetValue(null, value);
        }
        else
        {
            type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
        }
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>A button press; fails the test when the button is not on the screen.</summary>
    public static void Click(string typeDotMethod)
    {
        Assert.Null(Engine.Click(typeDotMethod));
    }

    /// <summary>Opens a popup that no code of the game opens, as the console's open does.</summary>
    public static void Open(string popup)
    {
        Assert.Null(Engine.Open(popup));
    }

    public static string Screen
    {
        get { return Engine.DescribeScreen(); }
    }

    /// <summary>Whether a state or popup opened from Resources is on the screen.</summary>
    public static bool Showing(string prefab)
    {
        return GameObject.Find(prefab + "(Clone)") != null;
    }

    /// <summary>The text of the first active Text of that name on the screen.</summary>
    public static string Text(string name)
    {
        Text text = GameObject.Find("Canvas").GetComponentsInChildren<Text>().FirstOrDefault(t => t.gameObject.name == name);
        Assert.True(text != null, "no text " + name + " on the screen:\n" + Screen);
        return text.text;
    }

    /// <summary>What the game logs while the action runs.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);

        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return log.ToString();
    }

    public static void Play()
    {
        Click("LandingState.PlayGame");
        Engine.Wait(1);
    }

    public static void Hop(KeyCode key)
    {
        Engine.PressKey(key);
        Engine.Wait(0.2f);
    }

    /// <summary>A wrong hop, then the landing screen and its popups.</summary>
    public static void EndGame()
    {
        HopOffPath();

        for (int i = 0; i < 50 && !Showing("LandingState"); i++)
        {
            Engine.Wait(0.2f);
        }

        Engine.Wait(2);
    }

    /// <summary>Opens the gift on screen with a tap and, once it has played, takes it with the back key.</summary>
    public static void TakeGift()
    {
        Engine.Tap(540, 960);
        Engine.Wait(4);
        Engine.PressKey(KeyCode.Escape);
        Engine.Wait(1.1f);
    }

    /// <summary>The tiles still to step on in the current section.</summary>
    public static List<Vector2> PathAhead
    {
        get { return Get<List<Vector2>>(GridLoader.Instance, "_runningSolution"); }
    }

    /// <summary>One hop along the hidden path: sideways or forward toward its next tile, or off the section's end.</summary>
    public static void FollowPath()
    {
        Assert.True(++_pathHops < 300, "the path never ends");
        Vector2 here = GridLoader.Instance.currentTilePosition;

        if (PathAhead.Count == 0)
        {
            Hop(KeyCode.UpArrow);
            return;
        }

        Vector2 next = PathAhead[0];
        Hop(next.x > here.x ? KeyCode.RightArrow : next.x < here.x ? KeyCode.LeftArrow : KeyCode.UpArrow);
    }

    /// <summary>
    /// A hop from the home row onto a tile of the next row that is not on the path: game over. From a
    /// section's last tile the player first hops onto the next home row.
    /// </summary>
    public static void HopOffPath()
    {
        if (PathAhead.Count == 0)
        {
            FollowPath();
        }

        Vector2 here = GridLoader.Instance.currentTilePosition;
        Vector2 first = PathAhead[0];
        float column = here.x == first.x ? (first.x > 0 ? first.x - 1 : first.x + 1) : here.x;

        for (int i = 0; i < 5 && GridLoader.Instance.currentTilePosition.x != column; i++)
        {
            Hop(column > GridLoader.Instance.currentTilePosition.x ? KeyCode.RightArrow : KeyCode.LeftArrow);
        }

        Hop(KeyCode.UpArrow);
    }
}
