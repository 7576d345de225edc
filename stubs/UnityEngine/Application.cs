// Stand-in for the Unity engine: Application (levels, data folder, platform, URLs, quitting) and Resources.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        // GAME_DATA_PATH, else a folder "HoppingGame" in the user's local application data; made when read.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    dataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HoppingGame");
                    Directory.CreateDirectory(dataPath);
                }

                return dataPath;
            }
            // Unity's persistentDataPath is read-only; this stub lets the host set it and creates
            // the folder.
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static RuntimePlatform platform => Engine.Platform;
        public static string installerName => Engine.InstallerName;
        public static int loadedLevel => Engine.loadedLevel;

        // The load happens at the end of the current frame.
        public static void LoadLevel(int index)
        {
            if (Engine.scenes.ContainsKey(index))
            {
                Engine.pendingLoad = index;
            }
            else
            {
                Debug.LogError("Level " + index + " is not registered.");
            }
        }

        public static void LoadLevel(string name)
        {
            foreach (var scene in Engine.scenes.Where(s => s.Value.Key == name))
            {
                LoadLevel(scene.Key);
                return;
            }

            Debug.LogError("Level '" + name + "' is not registered.");
        }

        public static void OpenURL(string url)
        {
            // Only logged in this stub; Unity opens the address in the system browser.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            // This stub only raises a flag, which RunConsole stops on; Unity closes the player.
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.prefabs.TryGetValue(path, out Object asset) ? asset : null;
        }
    }
}
