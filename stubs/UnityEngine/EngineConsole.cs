// Stand-in for the Unity engine: the host's typed-command console, standing in for the phone's screen and touch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static void Tap(float x, float y)
        {
            TouchDown(new Vector2(x, y));
            TouchUp(new Vector2(x, y));
        }

        public static void Swipe(float x0, float y0, float x1, float y1)
        {
            TouchDown(new Vector2(x0, y0));

            for (int i = 1; i < 3; i++)
            {
                Input.mousePosition = Vector3.Lerp(new Vector3(x0, y0), new Vector3(x1, y1), i / 3f);
                Frame();
            }

            TouchUp(new Vector2(x1, y1));
        }

        /// <summary>
        /// A press of the first active, interactable button or switch on the screen whose persistent
        /// call is that method of that type; a switch flips its value first. Returns null, or what went wrong.
        /// </summary>
        public static string Click(string typeDotMethod)
        {
            UI.Selectable part = SceneObjects.Where(Live).SelectMany(o => o.components.OfType<UI.Selectable>())
                .FirstOrDefault(s => Pressable(s) == typeDotMethod);

            if (part == null)
            {
                return "no button " + typeDotMethod + " on the screen";
            }

            if (part is UI.Slider slider)
            {
                slider.value = slider.value == slider.maxValue ? slider.minValue : slider.maxValue;
            }

            return Run(Call(part).Invoke);
        }

        // What a press or an open calls, its exception logged as the player loop logs the game's; then a frame.
        static string Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            Frame();
            return null;
        }

        static UI.PersistentCall Call(UI.Selectable part)
        {
            return part is UI.Slider slider ? slider.onValueChanged : ((UI.Button)part).onClick;
        }

        // What pressing the part calls ("Type.Method"), or null when it cannot be pressed.
        static string Pressable(UI.Selectable part)
        {
            string call = Call(part).ToString();
            return part.interactable && part.enabled && call.Length > 0 ? call : null;
        }

        internal static readonly Dictionary<string, Action> openers = new Dictionary<string, Action>();

        /// <summary>Registers a popup that no code of the game opens, for the console's open.</summary>
        public static void RegisterOpen(string name, Action open)
        {
            openers[name] = open;
        }

        /// <summary>Opens a registered popup. Returns null, or what went wrong.</summary>
        public static string Open(string name)
        {
            if (!openers.TryGetValue(name, out Action open))
            {
                return "open takes one of: " + string.Join(", ", openers.Keys);
            }

            return Run(open);
        }

        /// <summary>The app goes to the background and comes back.</summary>
        public static void Background()
        {
            ApplicationPause(true);
            Frame();
            ApplicationPause(false);
            Frame();
        }

        /// <summary>
        /// The screen: the active objects under the Canvas as an indented tree, each Text with its text.
        /// </summary>
        public static string DescribeScreen()
        {
            GameObject canvas = GameObject.Find("Canvas");

            if (canvas == null)
            {
                return "(no screen)";
            }

            StringBuilder screen = new StringBuilder();
            Describe(canvas.transform, 0, screen);
            return screen.ToString().TrimEnd();
        }

        static void Describe(Transform t, int depth, StringBuilder screen)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }

            UI.Text text = t.GetComponent<UI.Text>();
            screen.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
            string call = t.gameObject.components.OfType<UI.Selectable>().Select(Pressable).FirstOrDefault(c => c != null);

            if (call != null)
            {
                screen.Append(" [").Append(call).Append(']');
            }

            if (text != null)
            {
                screen.Append(": \"").Append(text.text).Append('"');
            }

            screen.AppendLine();

            for (int i = 0; i < t.childCount; i++)
            {
                Describe(t.GetChild(i), depth + 1, screen);
            }
        }

        public static string FindObjects(string text)
        {
            string[] found = SceneObjects.Where(o => o && o.activeInHierarchy && o.name.Contains(text))
                .Select(o => o.name + " " + o.transform.position).ToArray();
            return found.Length == 0 ? "(none)" : string.Join(Environment.NewLine, found);
        }

        /// <summary>
        /// Reads typed commands, one a line, until quit or the end of input. Each runs at least one frame.
        /// </summary>
        public static void RunConsole(TextReader input, TextWriter output)
        {
            string line;

            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (words.Length == 0)
                {
                    continue;
                }

                if (Console.IsInputRedirected)
                {
                    output.WriteLine("> " + line.Trim());
                }

                float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
                string error = null;

                switch (words[0])
                {
                    case "key":
                        KeyCode key;
                        if (words.Length == 2 && Enum.TryParse(words[1], true, out key)) PressKey(key);
                        else error = "key NAME, e.g. key UpArrow";
                        break;
                    case "tap":
                        if (numbers.Length == 2 && !numbers.Contains(float.NaN)) Tap(numbers[0], numbers[1]);
                        else Tap(Screen.width / 2f, Screen.height / 2f);
                        break;
                    case "swipe":
                        if (numbers.Length == 4 && !numbers.Contains(float.NaN)) Swipe(numbers[0], numbers[1], numbers[2], numbers[3]);
                        else error = "swipe X0 Y0 X1 Y1";
                        break;
                    case "click":
                        error = words.Length == 2 ? Click(words[1]) : "click Type.Method";
                        break;
                    case "open":
                        error = words.Length == 2 ? Open(words[1]) : "open NAME";
                        break;
                    case "background":
                        Background();
                        break;
                    case "wait":
                        if (numbers.Length == 1 && numbers[0] >= 0) Wait(numbers[0]);
                        else error = "wait SECONDS";
                        break;
                    case "show":
                        output.WriteLine(DescribeScreen());
                        Frame();
                        break;
                    case "find":
                        output.WriteLine(words.Length > 1 ? FindObjects(string.Join(" ", words.Skip(1))) : "find TEXT");
                        Frame();
                        break;
                    case "quit":
                        return;
                    default:
                        error = "commands: key NAME | tap [X Y] | swipe X0 Y0 X1 Y1 | click Type.Method | open NAME | background | wait SECONDS | show | find TEXT | quit";
                        break;
                }

                if (error != null)
                {
                    output.WriteLine(error);
                }
            }
        }
    }
}
