/*
 * Turns objects into JSON with Newtonsoft.Json and back; in the secure form the UTF-8 bytes are
 * AES-CBC encrypted. Secure strings are the Base64 of those bytes, so both string methods go
 * through the byte methods when secure is set. ObscuredInt values pass through the nested
 * converter as plain integers.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace LANTAVAN.Serializer
{
    /// <summary>
    /// JSON through Newtonsoft.Json. Secure data is AES (CBC) encrypted: a fresh IV, then the cipher text.
    /// </summary>
    public class FastPackWrapper : ISerialize
    {
        /// <summary>
        /// Encrypt writes the IV ahead of the cipher text, so Decrypt splits the buffer at this
        /// length.
        /// </summary>
        private const int IvLength = 16;
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("L4nT4v4N-h0pp3r$-s4v3-k3y-2017!!");
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Converters = { new ObscuredIntConverter() } };

        public string SerializeToString(object obj, bool secure)
        {
            return secure ? Convert.ToBase64String(SerializeToBytes(obj, true)) : JsonConvert.SerializeObject(obj, Settings);
        }

        public byte[] SerializeToBytes(object obj, bool secure)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj, Settings));
            return secure ? Encrypt(bytes) : bytes;
        }

        public T Deserialize<T>(string file, bool secure)
        {
            // Secure text must be valid Base64, or Convert.FromBase64String throws FormatException
            // before any decryption.
            return secure ? Deserialize<T>(Convert.FromBase64String(file), true) : JsonConvert.DeserializeObject<T>(file, Settings);
        }

        public T Deserialize<T>(byte[] bytes, bool secure)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(secure ? Decrypt(bytes) : bytes), Settings);
        }

        private static byte[] Encrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                // A new IV on each call means the same object encrypts to different bytes each
                // time. With the default PKCS7 padding, 20 bytes of JSON become 32 bytes of cipher
                // text, or 48 with the IV.
                return aes.IV.Concat(aes.EncryptCbc(data, aes.IV)).ToArray();
            }
        }

        private static byte[] Decrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // Data shorter than 16 bytes makes AsSpan throw ArgumentOutOfRangeException.
                return aes.DecryptCbc(data.AsSpan(IvLength), data.AsSpan(0, IvLength));
            }
        }

        private class ObscuredIntConverter : JsonConverter<ObscuredInt>
        {
            public override void WriteJson(JsonWriter writer, ObscuredInt value, JsonSerializer serializer)
            {
                writer.WriteValue((int)value);
            }

            public override ObscuredInt ReadJson(JsonReader reader, Type objectType, ObscuredInt existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Newtonsoft reads JSON integers as long, hence Convert.ToInt32. A null token
                // gives 0, and the int converts implicitly to ObscuredInt.
                return Convert.ToInt32(reader.Value);
            }
        }
    }
}
