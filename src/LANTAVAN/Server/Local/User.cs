/*
 * Serializable save record for one player: high score, currency, owned character ids, ad and
 * tutorial flags, and gift progress. Merge combines it with another copy field by field, keeping
 * the more advanced value of each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace LANTAVAN.Server.Local
{
    [System.Serializable]
    public class User
    {
        [SerializeField] public ObscuredInt highScore;
        [SerializeField] public ObscuredInt currency;

        [SerializeField] public List<ObscuredInt> charactersOwned;
        [SerializeField] public bool showAds;
        [SerializeField] public bool completedTutorial;

        [SerializeField] public ObscuredInt giftUnlockTier;
        [SerializeField] public DateTime giftUnlockTime;

        /// <summary>
        /// Changes and returns this instance. The larger score, currency and tier win; ads stay off
        /// if either copy disabled them; owned ids become a set union; and the later gift time
        /// wins. For example, owned {0,2} merged with {2,5} gives {0,2,5}.
        /// </summary>
        public User Merge(User altUser)
        {
            highScore = Mathf.Max(altUser.highScore, highScore);
            currency = Mathf.Max(altUser.currency, currency);

            if (altUser.showAds == false)
            {
                showAds = false;
            }
            // Marks the tutorial complete whatever either copy holds.
            completedTutorial = true;
            charactersOwned = new List<ObscuredInt>(charactersOwned.Union(altUser.charactersOwned));
            giftUnlockTier = Mathf.Max(altUser.giftUnlockTier, giftUnlockTier);

            giftUnlockTime = altUser.giftUnlockTime > this.giftUnlockTime ? altUser.giftUnlockTime : this.giftUnlockTime;
            return this;
        }
    }
}
