// Stand-in for the Unity engine: the host's typed-command console, standing in for the phone's screen and touch.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
        /// A button's persistent call: the public method on the first live, active component of the
        /// type, with the text as its one argument when given. Returns null, or what went wrong.
        /// </summary>
        public static string Click(string typeDotMethod, string text = null)
        {
            int dot = typeDotMethod.LastIndexOf('.');

            if (dot < 1)
            {
                return "click takes Type.Method";
            }

            string typeName = typeDotMethod.Substring(0, dot);
            string methodName = typeDotMethod.Substring(dot + 1);
            Component target = null;

            foreach (GameObject o in SceneObjects.ToList())
            {
                if (!o || !o.activeInHierarchy)
                {
                    continue;
                }

                target = o.GetComponentsInChildren<Component>().FirstOrDefault(c => c.gameObject == o && c.GetType().Name == typeName);

                if (target != null)
                {
                    break;
                }
            }

            if (target == null)
            {
                return "no active " + typeName + " on the screen";
            }

            MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);

            if (method == null)
            {
                return typeName + " has no button " + methodName;
            }

            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = new object[parameters.Length];

            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;

                if (text == null)
                {
                    arguments[0] = parameters[0].HasDefaultValue ? parameters[0].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
                }
                else
                {
                    arguments[0] = type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
            }

            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }

            Frame();
            return null;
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
                        if (words.Length < 2) error = "click Type.Method [TEXT]";
                        else error = Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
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
                        error = "commands: key NAME | tap [X Y] | swipe X0 Y0 X1 Y1 | click Type.Method [TEXT] | wait SECONDS | show | find TEXT | quit";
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
