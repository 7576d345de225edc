/*
 * These tests drive popups and platform services through the booted harness. They cover options
 * toggles and their persistence, leaderboard and achievement reports, the Play Games saved-game
 * merge on linking, the choice of save server per platform, cross-promotion links, sign-in popups
 * and UI templates. The helpers find a popup by its type name plus "(Clone)" and read visibility
 * from activeSelf. After a closing click, the tests wait before asserting that the popup is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using LANTAVAN.Serializer;
using LANTAVAN.Server;
using LANTAVAN.Server.Local;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    const string CloudFile = "user_cloud.sav";

    static T Popup<T>() where T : Component
    {
        // If no such clone exists, Find returns null and GetComponent throws.
        return GameObject.Find(typeof(T).Name + "(Clone)").GetComponent<T>();
    }

    static bool Shows(Component part)
    {
        return part.gameObject.activeSelf;
    }

    static void CloseTutorial()
    {
        Game.Click("TutorialPopUpState.ClosePopup");
        Engine.Wait(0.7f);
    }

    [Fact]
    public void OptionsSwitchesPersistRestorePurchasesAndTutorial()
    {
        Game.Boot();
        CloseTutorial();
        Game.Click("LandingState.OpenOptionsPopUp");
        OptionsPopUpState options = Popup<OptionsPopUpState>();
        // Sound and music start switched on.
        Assert.True(Shows(options.soundOn) && Shows(options.musicOn) && !Shows(options.soundOff) && !Shows(options.musicOff));

        Game.Click("OptionsPopUpState.ToggleSoundSetting");
        Game.Click("OptionsPopUpState.ToggleMusicSetting");
        Assert.True(Shows(options.soundOff) && Shows(options.musicOff) && !Shows(options.soundOn) && !Shows(options.musicOn));

        // Restoring purchases logs the attempt and leaves only character 0 owned.
        string restore = Game.Log(() => Game.Click("OptionsPopUpState.RestorePurchases"));
        Assert.Contains("Trying to restore transactions", restore);
        Assert.Equal(new ObscuredInt[] { 0 }, UserAssistant.LocalUser.charactersOwned);

        Game.Click("OptionsPopUpState.GameService");
        Assert.True(Game.Showing("TutorialPopUpState"));
        Game.Click("OptionsPopUpState.CloseOptionsPress");
        Engine.Wait(0.7f);
        Assert.False(Game.Showing("OptionsPopUpState"));

        // After restart, sound and music stay off, the music volume is 0, and the options popup
        // shows the off icons.
        Game.Restart();
        Assert.False(AudioHandler.Instance.soundOn || AudioHandler.Instance.gameMusicOn);
        Assert.Equal(0f, AudioHandler.Instance.music.volume);
        CloseTutorial();
        Game.Click("LandingState.OpenOptionsPopUp");
        options = Popup<OptionsPopUpState>();
        Assert.True(Shows(options.soundOff) && Shows(options.musicOff) && !Shows(options.soundOn) && !Shows(options.musicOn));
    }

    [Fact]
    public void LeaderboardAndAchievementsAreReportedAndShown()
    {
        Game.Boot();
        Game.Play();
        Game.FollowPath();
        Game.FollowPath();
        Game.HopOffPath();
        // The wait covers the game-over sequence before the high score is read.
        Engine.Wait(8);
        int best = UserAssistant.LocalUser.highScore;
        Assert.True(best > 0);
        Assert.Contains("best score " + best, Game.Log(() => Game.Click("LandingState.OpenLeaderboards")));

        // Ten characters, ids 0 to 9, are owned before the gift unlock. Both achievements are then
        // expected as completed in the log.
        UserAssistant.LocalUser.charactersOwned = Enumerable.Range(0, 10).Select(i => (ObscuredInt)i).ToList();
        Game.Click("LandingState.OpenCharacterStore");
        Engine.Wait(1);
        Game.Click("CharacterPurchaseState.UnlockWithGift");
        Engine.Wait(1);
        Game.TakeGift();

        string shown = Game.Log(() => Game.Click("LandingState.OpenTutorial"));
        Assert.Contains(AchievementList.GetAchievemenId("Hoarder") + ": 100% (completed)", shown);
        Assert.Contains(AchievementList.GetAchievemenId("Is this for me?") + ": 100% (completed)", shown);
    }

    static void PutSavedGame(User user)
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        // The commit is nested in the open callback, so the secure bytes are written to the saved
        // game that was just opened.
        client.OpenWithAutomaticConflictResolution(CloudFile, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
            (status, game) => client.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), FileIO.SerializeToBytes(user, true), (s, g) => { }));
    }

    [Fact]
    public void LinkSignsInAndMergesTheSavedUser()
    {
        Game.Boot("--platform", "Android");
        // The saved user has score 77 and owns only character 12.
        PutSavedGame(new User { highScore = 77, currency = 5, charactersOwned = new List<ObscuredInt> { 12 }, showAds = true });
        Game.Open("LinkToGameServicesPopUp");

        Game.Click("LinkToGameServicesPopUp.Link");
        Engine.Wait(0.6f);

        Assert.Equal("77", Game.Text("bestScore"));
        // Linking merges the saved user: it shows best 77 and adds 12, while the local 0 is kept.
        Assert.True(UserAssistant.CheckCharacterOwned(12) && UserAssistant.CheckCharacterOwned(0));
        Assert.False(Game.Showing("LinkToGameServicesPopUp"));
    }

    [Theory]
    [InlineData("LinuxEditor", null, typeof(MockSaveWrapper), 41)]
    [InlineData("Android", null, typeof(GooglePlaySaveWrapper), 41)]
    [InlineData("Android", "com.amazon.venezia", typeof(AmazonSaveWrapper), 0)]
    [InlineData("WindowsPlayer", null, typeof(WindowsSaveWrapper), 0)]
    [InlineData("IPhonePlayer", null, typeof(IosSaveWrapper), 41)]
    public void SaveServerPerPlatformSavesAndRestoresThroughItsWrapper(string platform, string installer, Type server, int restored)
    {
        // The installer flag is passed only when one is given.
        Game.Boot(installer == null ? new[] { "--platform", platform } : new[] { "--platform", platform, "--installer", installer });
        Assert.IsType(server, ServerAssistant.Server);
        bool saved = false, back = false;

        UserAssistant.LocalUser.highScore = 41;
        ServerAssistant.Save(() => saved = true);
        Engine.Wait(0.2f);
        UserAssistant.LocalUser.highScore = 0;
        ServerAssistant.Restore(() => back = true);
        Engine.Wait(0.2f);

        Assert.True(saved && back);
        // The expected restored score is 41 where the wrapper returns the saved copy and 0 where
        // it does not. In every case the local user.sav holds 41.
        Assert.Equal(restored, (int)UserAssistant.LocalUser.highScore);
        Assert.Equal(41, (int)FileIO.Deserialize<User>(FileIO.ReadFromDisk<byte[]>("user.sav"), true).highScore);
    }

    [Fact]
    public void CrossPromotionPopupsOpenTheirLinkAndClose()
    {
        Game.Boot();
        // Reflection reads Engine's private static prefab table to list the cross-promotion
        // popups.
        IDictionary<string, UnityEngine.Object> prefabs = (IDictionary<string, UnityEngine.Object>)typeof(Engine)
            .GetField("prefabs", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        List<string> promos = prefabs.Keys.Where(k => k.EndsWith("CrossPromoPopUpState")).ToList();
        HashSet<string> links = new HashSet<string>();
        Assert.Equal(4, promos.Count);

        foreach (string promo in promos)
        {
            Game.Open(promo);
            string log = Game.Log(() => Game.Click("CrossPromoPopUpState.GoToPromoLink"));
            // Each click must open exactly one https URL, and the four popups must open four
            // distinct URLs.
            string[] opened = log.Split('\n').Where(l => l.Contains("OpenURL: https://")).ToArray();
            Assert.Single(opened);
            links.Add(opened[0]);
            Engine.Wait(0.7f);
            Assert.False(Game.Showing(promo), promo);
        }

        Assert.Equal(4, links.Count);
    }

    [Fact]
    public void GameCentreSignInPopupClosesOnNotNow()
    {
        Game.Boot();
        Game.Open("SignInToGameCentrePopUp");
        Assert.True(Game.Showing("SignInToGameCentrePopUp"));

        Game.Click("SignInToGameCentrePopUp.NotNow");
        Engine.Wait(0.5f);

        Assert.False(Game.Showing("SignInToGameCentrePopUp"));
    }

    [Fact]
    public void UiTemplatesOpenAndClose()
    {
        Game.Boot();
        // Engine.Open returns the opened GiftOpenState.
        Assert.NotNull(Engine.Open("GiftOpenState"));
        Game.Open("OptionsState");
        // States replace one another, while popups stack: closing StackPopup leaves OptionsPopup
        // showing.
        Assert.True(Game.Showing("OptionsState") && !Game.Showing("LandingState"));
        Game.Click("OptionsState.OpenLanding");
        Assert.True(Game.Showing("LandingState") && !Game.Showing("OptionsState"));

        Game.Open("OptionsPopup");
        Game.Click("OptionsPopup.OpenStack");
        Assert.True(Game.Showing("StackPopup"));
        Game.Click("StackPopup.ClosePopup");
        Assert.False(Game.Showing("StackPopup"));
        Assert.True(Game.Showing("OptionsPopup"));
    }

    [Fact]
    public void SignedOutPlayerIsOfferedTheLinkAndSignsInFromTheLeaderboard()
    {
        Game.Boot();
        // The tutorial is marked done, the link check is set and the login flag is cleared, so the
        // restart comes up signed out.
        UserAssistant.SetCompletedTutorial();
        GameFlowManager.Instance.SetLinkGameServiceCheck();
        PlayerPrefs.SetInt("IsLoggedIn", 0);
        Game.Restart();
        Assert.False(GameService.IsLoggedIn);

        Game.Click("LinkToGameServicesPopUp.NotNow");
        Engine.Wait(0.5f);
        // Choosing NotNow closes the link popup without authenticating.
        Assert.False(Game.Showing("LinkToGameServicesPopUp") || Social.localUser.authenticated);

        UserAssistant.LocalUser.highScore = 9;
        // Opening the leaderboards signs the player in and reports the best score of 9.
        string shown = Game.Log(() => Game.Click("LandingState.OpenLeaderboards"));
        Assert.True(GameService.IsLoggedIn);
        Assert.Contains("best score 9", shown);
    }
}
