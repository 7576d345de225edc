/*
 * Static front end for reading and changing the current player's User record. Each setter changes
 * LocalUser in memory and then hands the caller's callback to ServerAssistant.Save. When nothing
 * changes, it skips the save and invokes the callback directly. Currency changes also raise
 * CurrencyUpdatedEvent before saving. LocalUser must be set before any method is called.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Server.Local;
using UnityEngine;

namespace LANTAVAN.Server
{
    public class UserAssistant
    {
        public delegate void CurrencyUpdate(ObscuredInt newCurrency);
        /// <summary>
        /// Raised with the new balance after each credit or successful debit, before the save
        /// starts.
        /// </summary>
        public static event CurrencyUpdate CurrencyUpdatedEvent;
        
        public static User LocalUser { get; set; }

        /// <summary>
        /// Only a strictly higher score is stored and saved; an equal or lower score just runs the
        /// callback.
        /// </summary>
        public static void SetHighScore(int score, Action callback = null)
        {
            if (score > LocalUser.highScore)
            {
                LocalUser.highScore = score;
                ServerAssistant.Save(callback);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
        }

        /// <summary>
        /// Ids are kept without duplicates: an id already owned skips both the add and the save.
        /// </summary>
        public static void AddCharacter(int id, Action callback = null)
        {
            if (!LocalUser.charactersOwned.Contains(id))
            {
                LocalUser.charactersOwned.Add(id);
                ServerAssistant.Save(callback);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
        }

        public static bool DisplayAds()
        {
            return LocalUser.showAds;
        }

        public static void DisableAds(Action callback = null)
        {
            LocalUser.showAds = false;
            ServerAssistant.Save(callback);
        }

        
        public static bool IsTutorialComplete()
        {
            return LocalUser.completedTutorial;
        }

        public static void SetCompletedTutorial(Action callback = null)
        {
            if (!IsTutorialComplete())
            {
                LocalUser.completedTutorial = true;
                ServerAssistant.Save(callback);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
        }

        public static int GetCharactersOwnedCount()
        {
            return LocalUser.charactersOwned.Count;
        }

        public static bool CheckCharacterOwned(int id)
        {
            return LocalUser.charactersOwned.Contains(id);
        }

        /// <summary>
        /// Stores the tier as given with no range check; Validate.User can cap it to the last
        /// GIFT_TIERS index.
        /// </summary>
        public static void SetGiftUnlockTier(int tier, Action callback = null)
        {
            LocalUser.giftUnlockTier = tier;
            ServerAssistant.Save(callback);
        }

        public static void SetGiftUnlockTime(DateTime newTime, Action callback = null)
        {
            LocalUser.giftUnlockTime = newTime;
            ServerAssistant.Save(callback);
        }


        /// <summary>
        /// Adds amount, notifies listeners with the new balance, then saves.
        /// </summary>
        public static void CreditCurrency(int amount, Action callback = null)
        {
            LocalUser.currency += amount;

            if (CurrencyUpdatedEvent != null)
            {
                CurrencyUpdatedEvent(LocalUser.currency);
            }

            ServerAssistant.Save(callback);
        }

        /// <summary>
        /// Never lets the balance go below zero. With a balance of 30, debiting 50 leaves 30,
        /// raises no event and skips the save, but still runs the callback, so the callback alone
        /// does not show whether the debit happened. Debiting 30 leaves 0.
        /// </summary>
        public static void DebitCurrency(int amount, Action callback = null)
        {
            if (LocalUser.currency < amount)
            {
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
            else
            {
                LocalUser.currency -= amount;

                if (CurrencyUpdatedEvent != null)
                {
                    CurrencyUpdatedEvent(LocalUser.currency);
                }

                ServerAssistant.Save(callback);
            }
        }
    }
}
