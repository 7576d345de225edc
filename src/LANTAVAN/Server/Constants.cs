/*
 * Holds starting values for a new user as ObscuredInt statics: currency, owned character ids (only
 * id 0) and a starting gift tier of 0. It also holds a six-entry gift tier table, whose count
 * Validate uses to cap giftUnlockTier.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace LANTAVAN.Server
{
    public class Constants
    {
        public static readonly ObscuredInt INITIAL_COINS = 1718969195;
        
        public static readonly List<ObscuredInt> INITIAL_CHARACTERS = new List<ObscuredInt>
        {
            0
        };

        public static readonly List<ObscuredInt> GIFT_TIERS = new List<ObscuredInt>
        {
            3,
            6,
            30,
            60,
            180,
            360
        };

        public static readonly ObscuredInt INITIAL_GIFT_TIER = 0;

        /// <summary>
        /// Recomputed on each read as three minutes after the current UTC time.
        /// </summary>
        public static DateTime INITIAL_GIFT_UNLOCK_TIME
        {
            get { return DateTime.UtcNow.AddMinutes(3); }
        }
    }
}
