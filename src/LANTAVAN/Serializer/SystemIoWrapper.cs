/*
 * Reads and writes save files in Unity's persistent data folder, with customPath naming a
 * subfolder. Every path goes through PathFor. Writes create the folder first; reads and existence
 * checks do not, so a read from a missing folder throws.
 */
using System;
using System.IO;
using UnityEngine;

namespace LANTAVAN.Serializer
{
    /// <summary>
    /// Files in Application.persistentDataPath, or a folder inside it named by customPath.
    /// </summary>
    public class SystemIoWrapper : IFile
    {
        public void WriteToDisk(string file, string fileName, string customPath)
        {
            File.WriteAllText(PathFor(fileName, customPath, true), file);
        }

        public void WriteToDisk(byte[] file, string fileName, string customPath)
        {
            File.WriteAllBytes(PathFor(fileName, customPath, true), file);
        }

        public T ReadFromDisk<T>(string fileName, string customPath) where T : class
        {
            // Only byte[] and string are handled. The as cast is needed because T is known only to
            // be a class, and the type check above makes that cast succeed.
            if (typeof(T) == typeof(byte[]))
            {
                return File.ReadAllBytes(PathFor(fileName, customPath, false)) as T;
            }

            if (typeof(T) == typeof(string))
            {
                return File.ReadAllText(PathFor(fileName, customPath, false)) as T;
            }

            throw new NotSupportedException("SystemIoWrapper - ReadFromDisk() : " + typeof(T) + " is not supported.");
        }

        public string GetSaveLocationPrefix()
        {
            return Application.persistentDataPath;
        }

        public bool CheckFileExists(string fileName, string customPath)
        {
            return File.Exists(PathFor(fileName, customPath, false));
        }

        private static string PathFor(string fileName, string customPath, bool createFolder)
        {
            // An empty customPath puts files directly in persistentDataPath. A null one makes
            // Path.Combine throw ArgumentNullException.
            string folder = Path.Combine(Application.persistentDataPath, customPath);

            if (createFolder)
            {
                // CreateDirectory does nothing when the folder already exists, so running it on
                // every write is harmless.
                Directory.CreateDirectory(folder);
            }

            return Path.Combine(folder, fileName);
        }
    }
}
