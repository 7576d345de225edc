/*
 * Static front door that hands serialization to an ISerialize backend and disk access to an IFile
 * backend. Each backend is created on first use of its property, so callers need no setup step.
 * The single-item methods pass their arguments straight through. The list methods call the
 * single-item versions once per element and keep the input order.
 */
using System.Collections.Generic;

namespace LANTAVAN.Serializer
{
    public static class FileIO
    {
        /// <summary>
        /// Backing fields stay null until the matching property below is first read.
        /// </summary>
        private static ISerialize _serializerInterface;
        private static IFile _fileInterface;
        /// <summary>
        /// The ?? assignment builds the default backend only while the field is null, then returns
        /// that same instance on every later call.
        /// </summary>
        private static ISerialize SerializerInterface { get { return _serializerInterface ?? (_serializerInterface = new FastPackWrapper()); } }
        private static IFile FileInterface { get { return _fileInterface ?? (_fileInterface = new SystemIoWrapper()); } }

        /// <summary>
        /// Only this string overload and the string Deserialize give secure a default, so a call
        /// with one argument always resolves to the string form.
        /// </summary>
        public static string SerializeToString(object obj, bool secure = false)
        {
            return SerializerInterface.SerializeToString(obj, secure);
        }

        public static byte[] SerializeToBytes(object obj, bool secure)
        {
            return SerializerInterface.SerializeToBytes(obj, secure);
        }

        /// <summary>
        /// An empty list gives an empty result, and a null list throws when Count is read. Each
        /// element is serialized separately, so the result is one string per item rather than one
        /// combined document.
        /// </summary>
        public static List<string> SerializeListToString<T> (List<T> objs, bool secure = false)
        {
            List<string> res = new List<string>();

            for (int i = 0; i < objs.Count; i++)
            {
                res.Add(SerializeToString(objs[i], secure));
            }

            return res;
        }

        public static List<byte[]> SerializeListToBytes<T>(List<T> objs, bool secure)
        {
            List<byte[]> res = new List<byte[]>();

            for (int i = 0; i < objs.Count; i++)
            {
                res.Add(SerializeToBytes(objs[i], secure));
            }

            return res;
        }

        public static T Deserialize<T>(string file, bool secure = false)
        {
            return SerializerInterface.Deserialize<T>(file, secure);
        }

        public static T Deserialize<T>(byte[] bytes, bool secure)
        {
            return SerializerInterface.Deserialize<T>(bytes, secure);
        }

        /// <summary>
        /// This is the inverse of SerializeListToString: each string is deserialized on its own,
        /// and the first failure aborts the whole list.
        /// </summary>
        public static List<T> DeserializeList<T>(List<string> files, bool secure = false)
        {
            List<T> res = new List<T>();

            for (int i = 0; i < files.Count; i++)
            {
                res.Add(Deserialize<T>(files[i], secure));
            }

            return res;
        }

        public static List<T> DeserializeList<T>(List<byte[]> bytes, bool secure)
        {
            List<T> res = new List<T>();

            for (int i = 0; i < bytes.Count; i++)
            {
                res.Add(Deserialize<T>(bytes[i], secure));
            }

            return res;
        }

        public static void WriteToDisk(string file, string fileName, string customPath = "")
        {
            FileInterface.WriteToDisk(file, fileName, customPath);
        }

        public static void WriteToDisk(byte[] file, string fileName, string customPath = "")
        {
            FileInterface.WriteToDisk(file, fileName, customPath);
        }

        /// <summary>
        /// T is restricted to reference types here, unlike Deserialize.
        /// </summary>
        public static T ReadFromDisk<T>(string fileName, string customPath = "") where T : class
        {
            return FileInterface.ReadFromDisk<T>(fileName, customPath);
        }

        public static string GetSaveLocationPrefix()
        {
            return FileInterface.GetSaveLocationPrefix();
        }

        /// <summary>
        /// Forwards to the backend's CheckFileExists, using the same fileName and customPath pair
        /// as the read and write methods.
        /// </summary>
        public static bool FileExists(string fileName, string customPath = "")
        {
            return FileInterface.CheckFileExists(fileName, customPath);
        }
    }
}
