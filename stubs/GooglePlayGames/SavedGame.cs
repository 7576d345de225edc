// Stand-in for the Google Play Games saved-games service: games kept by name in memory.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        SavedGameSelected,
        UserClosedUI
    }

    /// <summary>
    /// Only Success exists here, so every request in this stub succeeds. The plug-in's enum also
    /// has error statuses such as timeout and authentication errors.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success
    }

    /// <summary>
    /// Only one strategy is defined, while the plug-in also offers others, such as keeping the
    /// original.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    // The stand-in keeps a game's name and data only, so an update's description and played time go unread.
    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    internal class InMemorySavedGameClient : ISavedGameClient
    {
        private class Game : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public byte[] Data = new byte[0];
        }

        private readonly Dictionary<string, Game> _games = new Dictionary<string, Game>();

        // There is no UI to choose from: the user closes it.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            callback(SelectUIStatus.UserClosedUI, null);
        }

        // Opens the game of that name, creating it empty when it was never written.
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Game game;
            if (!_games.TryGetValue(filename, out game))
            {
                _games[filename] = game = new Game { Filename = filename };
            }
            callback(SavedGameRequestStatus.Success, game);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Game game = _games[metadata.Filename];
            game.Data = (byte[])updatedBinaryData.Clone();
            callback(SavedGameRequestStatus.Success, game);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, (byte[])_games[metadata.Filename].Data.Clone());
        }
    }
}
