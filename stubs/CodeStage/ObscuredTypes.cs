// Stand-in for the anti-cheat plug-in's obscured types: plain values, nothing obscured.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int _value;

        private ObscuredInt(int value) { _value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value._value; }
        public static ObscuredInt operator ++(ObscuredInt value) { return value._value + 1; }

        public bool Equals(ObscuredInt other) { return _value == other._value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }

    public static class ObscuredPrefs
    {
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue; }
        /// <summary>
        /// Stores the plain int under the plain key in PlayerPrefs, whereas the plug-in's
        /// ObscuredPrefs encrypts both before storing.
        /// </summary>
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    }
}
