/*
 * These tests check the player-data rules on top of a booted game harness. Most tests call
 * Game.Boot, change the static UserAssistant.LocalUser, persist it with ServerAssistant.Save and
 * reload it with Game.Restart, so only values that went through save and load are compared. The
 * tests cover the new-user defaults from Constants, the field-by-field merge that Restore applies,
 * the capping of the gift tier on load, coin changes, plain and secure FileIO serialization and
 * disk files, the timed gift and its reminders, character ownership and restore, score
 * achievements, and the object pool. LocalUser and PlayerPrefs are shared static state, so the
 * order of steps inside each test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Serializer;
using LANTAVAN.Server;
using LANTAVAN.Server.Local;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

#pragma warning disable CS0649

public class RulesTests
{
    /// <summary>
    /// Shaped like a store receipt. Its fields are filled only by FileIO.Deserialize from JSON,
    /// which is why warning CS0649 is turned off above.
    /// </summary>
    struct Receipt
    {
        public string json;
        public string developerPayload;
        public string signature;
    }

    static User LocalUser
    {
        get { return UserAssistant.LocalUser; }
    }

    /// <summary>
    /// Converts the ObscuredInt ids to plain ints and sorts them, so the asserts compare sets and
    /// ignore insertion order. For example, an owned list of {7, 0} gives [0, 7].
    /// </summary>
    static int[] Owned(User user)
    {
        return user.charactersOwned.Select(c => (int)c).OrderBy(c => c).ToArray();
    }

    [Fact]
    public void NewUserComesFromConstantsAndReturnsAfterRestart()
    {
        Game.Boot();

        Assert.Equal((int)Constants.INITIAL_COINS, (int)LocalUser.currency);
        Assert.Equal(new[] { 0 }, Owned(LocalUser));
        Assert.Equal(0, (int)LocalUser.giftUnlockTier);
        // The window of 2.5 to 3 minutes ahead leaves room for the time that passes between boot
        // and this check.
        Assert.InRange(LocalUser.giftUnlockTime, DateTime.UtcNow.AddMinutes(2.5), DateTime.UtcNow.AddMinutes(3));
        Assert.True(LocalUser.showAds);

        DateTime unlock = DateTime.UtcNow.AddHours(5);
        LocalUser.currency = 1234;
        LocalUser.highScore = 42;
        LocalUser.charactersOwned.Add(7);
        LocalUser.giftUnlockTier = 3;
        LocalUser.giftUnlockTime = unlock;
        // With a null callback, Save writes whatever object is LocalUser at that moment. Restart
        // then reloads it, so the asserts below show what persisted.
        ServerAssistant.Save(null);
        Game.Restart();

        Assert.Equal(1234, (int)LocalUser.currency);
        Assert.Equal(42, (int)LocalUser.highScore);
        Assert.Equal(new[] { 0, 7 }, Owned(LocalUser));
        Assert.Equal(3, (int)LocalUser.giftUnlockTier);
        Assert.Equal(unlock, LocalUser.giftUnlockTime);
    }

    [Fact]
    public void RestoreMergesTheServerCopyIntoTheLocalUser()
    {
        Game.Boot();
        DateTime later = DateTime.UtcNow.AddHours(2);
        User local = LocalUser;
        local.highScore = 10;
        local.currency = 500;
        // A different User is put in place only long enough for Save to persist it as the saved
        // copy. The original object is then put back, so Restore has something to merge.
        UserAssistant.LocalUser = new User
        {
            highScore = 30, currency = 20, showAds = false, completedTutorial = false, giftUnlockTier = 2,
            giftUnlockTime = later, charactersOwned = new List<ObscuredInt> { 0, 5, 9 }
        };
        ServerAssistant.Save(null);
        UserAssistant.LocalUser = local;
        bool called = false;

        ServerAssistant.Restore(() => called = true);

        Assert.True(called);
        // Restore changes the existing object in place and does not replace LocalUser.
        Assert.Same(local, LocalUser);
        // The expected merge is as follows. The higher score wins (30 over 10). Currency stays
        // local (500, not 20). Owned ids are unioned. showAds false wins over true.
        // completedTutorial stays true although the saved copy has false. The later unlock time
        // wins.
        Assert.Equal(30, (int)local.highScore);
        Assert.Equal(500, (int)local.currency);
        Assert.Equal(new[] { 0, 5, 9 }, Owned(local));
        Assert.False(local.showAds);
        Assert.True(local.completedTutorial);
        Assert.Equal(later, local.giftUnlockTime);

        // Merging an older copy changes nothing: showAds true and an earlier time lose, and id 5
        // is already owned.
        User older = new User { showAds = true, giftUnlockTime = DateTime.UtcNow, charactersOwned = new List<ObscuredInt> { 5 } };
        local.Merge(older);
        Assert.False(local.showAds);
        Assert.Equal(later, local.giftUnlockTime);
        Assert.Equal(new[] { 0, 5, 9 }, Owned(local));
    }

    [Fact]
    public void ValidateCapsAGiftTierPastTheLast()
    {
        // This is the index of the last valid gift tier.
        int last = Constants.GIFT_TIERS.Count - 1;
        Game.Boot();
        // The tier is set three past the end. After save and restart it must come back capped at
        // last.
        LocalUser.giftUnlockTier = last + 3;
        ServerAssistant.Save(null);
        Game.Restart();

        Assert.Equal(last, (int)LocalUser.giftUnlockTier);

        // Only the server copy past the end: Login validates before Restore merges it in.
        User cloud = FileIO.Deserialize<User>(FileIO.SerializeToString(LocalUser));
        // The JSON round trip gives an independent User, so raising its tier leaves the valid
        // LocalUser untouched.
        cloud.giftUnlockTier = last + 3;
        // The secure bytes are written straight to the server under user_cloud.sav. Save is
        // bypassed, so the local file keeps the valid tier.
        ServerAssistant.Server.Save("user_cloud.sav", FileIO.SerializeToBytes(cloud, true), result => { });
        Game.Restart();

        Assert.Equal(last, (int)LocalUser.giftUnlockTier);
    }

    [Fact]
    public void CoinsAreCreditedAndDebitedAndTheCounterFollows()
    {
        Game.Boot();
        LocalUser.currency = 100;
        bool called = false;

        // 100 + 50 = 150, and the coinCount text follows at once.
        UserAssistant.CreditCurrency(50);
        Assert.Equal("150", Game.Text("coinCount"));

        // Debiting 500 from 150 runs the callback and leaves the balance at 150.
        UserAssistant.DebitCurrency(500, () => called = true);
        Assert.True(called);
        Assert.Equal(150, (int)LocalUser.currency);

        // 150 − 30 = 120. The restart below shows that the debit persisted without an explicit
        // Save.
        UserAssistant.DebitCurrency(30);
        Assert.Equal("120", Game.Text("coinCount"));
        Game.Restart();

        Assert.Equal(120, (int)LocalUser.currency);
    }

    [Fact]
    public void FileIoRoundTripsPlainAndSecureAndKeepsFiles()
    {
        // Each run gets a fresh temp folder as the data path, so the file-existence checks start
        // empty.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hop-tests", Guid.NewGuid().ToString("N"));
        User user = new User { highScore = 7, currency = 99, charactersOwned = new List<ObscuredInt> { 0, 3 }, giftUnlockTime = DateTime.UtcNow };

        string plain = FileIO.SerializeToString(user);
        Assert.Contains("\"highScore\":7", plain);
        // The secure form must differ from the plain form, both as a string and as bytes.
        Assert.NotEqual(plain, FileIO.SerializeToString(user, true));
        Assert.NotEqual(FileIO.SerializeToBytes(user, false), FileIO.SerializeToBytes(user, true));

        foreach (bool secure in new[] { false, true })
        {
            // Both forms must round-trip users, a non-ASCII string and string lists, from string
            // input and from byte input.
            User back = FileIO.Deserialize<User>(FileIO.SerializeToString(user, secure), secure);
            Assert.Equal(new[] { 0, 3 }, Owned(back));
            Assert.Equal(user.giftUnlockTime, back.giftUnlockTime);
            Assert.Equal(99, (int)FileIO.Deserialize<User>(FileIO.SerializeToBytes(user, secure), secure).currency);
            Assert.Equal("héllo", FileIO.Deserialize<string>(FileIO.SerializeToString("héllo", secure), secure));

            List<string> words = new List<string> { "a", "b c" };
            Assert.Equal(words, FileIO.DeserializeList<string>(FileIO.SerializeListToString(words, secure), secure));
            Assert.Equal(words, FileIO.DeserializeList<string>(FileIO.SerializeListToBytes(words, secure), secure));
        }

        // Files are addressed by name plus an optional subfolder. The same name without the folder
        // is not found.
        Assert.False(FileIO.FileExists("notes.txt", "sub"));
        FileIO.WriteToDisk("some text", "notes.txt", "sub");
        FileIO.WriteToDisk(new byte[] { 1, 2, 3 }, "data.bin");
        Assert.True(FileIO.FileExists("notes.txt", "sub"));
        Assert.False(FileIO.FileExists("notes.txt"));
        Assert.Equal("some text", FileIO.ReadFromDisk<string>("notes.txt", "sub"));
        Assert.Equal(new byte[] { 1, 2, 3 }, FileIO.ReadFromDisk<byte[]>("data.bin"));
        // Reading a missing file throws some IOException subtype.
        Assert.ThrowsAny<IOException>(() => FileIO.ReadFromDisk<string>("missing.txt"));

        // The json field holds escaped JSON and must come back as the raw inner string, not
        // parsed.
        Receipt receipt = FileIO.Deserialize<Receipt>("{\"json\":\"{\\\"orderId\\\":\\\"12\\\"}\",\"developerPayload\":\"p\",\"signature\":\"c2ln\"}");
        Assert.Equal("{\"orderId\":\"12\"}", receipt.json);
        Assert.Equal("p", receipt.developerPayload);
        Assert.Equal("c2ln", receipt.signature);
    }

    [Fact]
    public void TimedGiftIsDueAtItsTimeAndAClaimMovesTheTier()
    {
        Game.Boot();
        TimedGift gift = TimedGift.Instance;
        // An unlock 90 minutes ahead is not yet due. The display is HH:MM:SS, and the pattern
        // allows 01:30:00 or a few seconds less.
        LocalUser.giftUnlockTime = DateTime.UtcNow.AddMinutes(90);

        Assert.False(gift.CheckGiftUnlock());
        Assert.Matches("^01:(30:00|29:5[0-9])$", gift.GetTimeUntilGiftDisplay());

        // A time one second past is due, and the countdown clamps to 00:00:00.
        LocalUser.giftUnlockTime = DateTime.UtcNow.AddSeconds(-1);
        Assert.True(gift.CheckGiftUnlock());
        Assert.Equal("00:00:00", gift.GetTimeUntilGiftDisplay());

        int reminders = NotificationManager.PendingNotifications.Count;
        // A claim moves tier 0 to 1, sets the next unlock 5.9 to 6 minutes ahead, and queues one
        // reminder timed to that unlock.
        gift.ClaimGift();
        Assert.Equal(1, (int)LocalUser.giftUnlockTier);
        Assert.InRange(LocalUser.giftUnlockTime, DateTime.UtcNow.AddMinutes(5.9), DateTime.UtcNow.AddMinutes(6));
        Assert.Equal(reminders + 1, NotificationManager.PendingNotifications.Count);
        Assert.Equal(LocalUser.giftUnlockTime, NotificationManager.PendingNotifications.Last().fireTime.ToUniversalTime());

        // With this preference set to 0, a claim still advances the tier but queues no reminder.
        PlayerPrefs.SetInt("NotificiationsActive", 0);
        gift.ClaimGift();
        Assert.Equal(2, (int)LocalUser.giftUnlockTier);
        Assert.Equal(reminders + 1, NotificationManager.PendingNotifications.Count);

        int last = Constants.GIFT_TIERS.Count - 1;
        // At the last tier a claim keeps the tier and waits GIFT_TIERS[last] minutes.
        // Notifications are on again, so a second reminder is added.
        LocalUser.giftUnlockTier = last;
        PlayerPrefs.SetInt("NotificiationsActive", 1);
        gift.ClaimGift();
        Assert.Equal(last, (int)LocalUser.giftUnlockTier);
        Assert.InRange(LocalUser.giftUnlockTime, DateTime.UtcNow.AddMinutes(Constants.GIFT_TIERS[last] - 0.1), DateTime.UtcNow.AddMinutes(Constants.GIFT_TIERS[last]));
        Assert.Equal(reminders + 2, NotificationManager.PendingNotifications.Count);
    }

    [Fact]
    public void CharacterOwnershipFollowsTheOwnedList()
    {
        Game.Boot();
        CharacterOwnership ownership = CharacterOwnership.Instance;
        Character[] characters = CharacterSelectControl.Instance.characters;
        Character fox = characters.First(c => c.purchaseId == "fox");

        LocalUser.charactersOwned = new List<ObscuredInt> { 0, 3 };
        // Initialize marks as unlocked exactly the characters whose ids are in the owned list.
        ownership.Initialize();
        Assert.Equal(new[] { 0, 3 }, characters.Where(c => c.unlocked).Select(c => c.id).OrderBy(i => i).ToArray());
        Assert.False(ownership.AllCharactersOwned());

        // Thirty draws must each return an existing character that is neither owned (0, 3) nor id
        // −1.
        for (int i = 0; i < 30; i++)
        {
            int id = ownership.ReturnRandomCharacterRestricted();
            Assert.Contains(characters, c => c.id == id && id != -1 && id != 0 && id != 3);
        }

        // Every id except −1 is owned. After that, a draw still returns an existing character
        // other than −1.
        LocalUser.charactersOwned = characters.Where(c => c.id != -1).Select(c => (ObscuredInt)c.id).ToList();
        Assert.True(ownership.AllCharactersOwned());
        Assert.Contains(characters, c => c.id == ownership.ReturnRandomCharacterRestricted() && c.id != -1);

        string productId = null;
        // The failed-purchase event records the item id the store used for "fox".
        Unibiller.onPurchaseFailed += e => productId = e.PurchasedItem.Id;
        Purchase.Instance.PurchaseItem("fox", ok => { });
        LocalUser.charactersOwned = new List<ObscuredInt> { 0 };
        ownership.Initialize();

        // Restoring by the plain name "fox" grants nothing. Restoring by the recorded id grants
        // fox and unlocks it.
        ownership.RestorePurchase("fox");
        Assert.False(UserAssistant.CheckCharacterOwned(fox.id));

        ownership.RestorePurchase(productId);
        Assert.True(UserAssistant.CheckCharacterOwned(fox.id));
        Assert.True(fox.unlocked);
    }

    [Fact]
    public void ScoreAchievementsUnlockAtTheirThresholdsWhenSignedIn()
    {
        Game.Boot();
        // This helper asks Social for the achievements and reports whether the named one is
        // complete. It relies on the callback running before it returns.
        Func<string, bool> completed = name =>
        {
            bool done = false;
            string id = AchievementList.GetAchievemenId(name);
            Social.LoadAchievements(all => done = all.Any(a => a.id == id && a.completed));
            return done;
        };

        // A score of 120 passes three thresholds but not the one for "(Almost) Flying!".
        AchievementTriggers.UnlockScoreBasedAchievement(120);

        Assert.True(completed("Baby Steps"));
        Assert.True(completed("Now you're getting it"));
        Assert.True(completed("100 Club"));
        Assert.False(completed("(Almost) Flying!"));

        // With GameService.IsLoggedIn false, even a score of 1000 unlocks nothing new.
        Game.Set(typeof(GameService), "IsLoggedIn", false);
        AchievementTriggers.UnlockScoreBasedAchievement(1000);

        Assert.False(completed("(Almost) Flying!"));
        Assert.False(completed("Masterclass"));
    }

    [Fact]
    public void ObjectPoolHandsBackAPooledObject()
    {
        Game.Boot();
        ObjectPool pool = ObjectPool.instance;

        // With true, the pool hands back an active object. PoolObject deactivates it, and the next
        // request returns that same instance.
        GameObject coin = pool.GetObjectForType("GetCoin", true);
        Assert.True(coin.activeSelf);
        pool.PoolObject(coin);
        Assert.False(coin.activeSelf);

        Assert.Same(coin, pool.GetObjectForType("GetCoin", true));
        Assert.True(coin.activeSelf);

        int handed = 0;
        // Passing true drains the lightning pool until it returns null, after at most ten objects.
        while (pool.GetObjectForType("GetLightning", true) != null)
        {
            Assert.InRange(++handed, 1, 10);
        }

        Assert.Null(pool.GetObjectForType("GetLightning", true));
        // Passing false on the empty pool builds a fresh active object named exactly after the
        // type.
        GameObject fresh = pool.GetObjectForType("GetLightning", false);
        Assert.Equal("GetLightning", fresh.name);
        Assert.True(fresh.activeSelf);
    }
}
