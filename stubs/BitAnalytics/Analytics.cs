// Stand-in for the analytics service: each event is written to the log.
using System.Globalization;
using UnityEngine;

namespace BitAnalytics
{
    /// <summary>
    /// Each event only goes to the Unity log; Transaction drops the receipt and signature.
    /// </summary>
    public static class Analytics
    {
        public static void Event(string name)
        {
            Debug.Log("Analytics: Event " + name);
        }

        public static void Event(string name, float value)
        {
            Debug.Log("Analytics: Event " + name + " = " + value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Event(string name, string label, string action)
        {
            Debug.Log("Analytics: Event " + name + " / " + label + " / " + action);
        }

        public static void Transaction(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Debug.Log("Analytics: Transaction " + itemType + " " + itemId + " " + amount + " " + currency + " (" + cartType + ")");
        }
    }
}
