/*
 * Stores and loads save data through the Google Play Games saved-game client. Save and the
 * callback form of Load both first open the named snapshot through OpenSavedGame, which resolves
 * conflicts automatically. Save then commits new bytes via WriteSaveGame, and Load reads the bytes
 * and passes them to LoadResult. The caller gets each outcome as a ServerResult through its
 * callback, while the synchronous Load throws.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace LANTAVAN.Server
{
    public class GooglePlaySaveWrapper : IServer
    {
        /// <summary>
        /// Does no setup of its own; the callback runs at once if one is given.
        /// </summary>
        public void Init(Action callback = null)
        {
            Debug.Log("GooglePlaySaveWrapper - Initialized.");

            if (callback != null)
            {
                callback.Invoke();
            }
        }

        /// <summary>
        /// Reflects the sign-in state of Unity's social local user, so it stays false until that
        /// user has authenticated.
        /// </summary>
        public bool Authenticated()
        {
            return Social.localUser.authenticated;
        }

        private void ShowSelectUi(Action callback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // Opens the plugin's saved-game picker, listing at most 5 saves. The two true
            // arguments enable creating a new save and deleting saves from the picker.
            savedGameClient.ShowSelectSavedGameUI("Select saved game", 5, true, true, (SelectUIStatus status, ISavedGameMetadata game) =>
                {
                    if (status == SelectUIStatus.SavedGameSelected)
                    {
                    }
                    else
                    {
                        Debug.LogWarning("GooglePlaySaveWrapper - ShowSelectUi() : Failed to open saved game via Saved Game UI.");
                    }
                }
            );
        }

        /// <summary>
        /// The write happens only after the open succeeds. If the open fails, the callback gets
        /// isSuccessful false with the open's error text, and nothing is written.
        /// </summary>
        public void Save(string fileName, byte[] state, Action<ServerResult> callback)
        {
            OpenSavedGame(fileName, result =>
                {
                    if (result.isSuccessful)
                    {
                        // Passes the time since PlayTimeTracker's Awake as the played time, which
                        // the UseLongestPlaytime strategy compares when resolving conflicts.
                        WriteSaveGame(result.payload, state, PlayTimeTracker.TotalSessionPlayTime, callback);
                    }
                    else
                    {
                        Debug.LogWarning("GooglePlaySaveWrapper - Save() : Failed to open saved game, aborting write");
                        callback(new ServerResult { isSuccessful = false, error = result.error });
                    }
                }
            );
        }

        private void OpenSavedGame(string filename, Action<ServerResult<ISavedGameMetadata>> callback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // ReadCacheOrNetwork allows a cached copy to be used. When versions conflict, the
            // plugin keeps the one with the longest recorded play time, so a save from a shorter
            // session can lose to another device's save.
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) =>
                {
                    ServerResult<ISavedGameMetadata> result = new ServerResult<ISavedGameMetadata>();

                    if (status == SavedGameRequestStatus.Success)
                    {
                        Debug.Log("GooglePlaySaveWrapper - OpenSavedGame() : Successfully opened save game.");

                        result.isSuccessful = true;
                        result.payload = game;
                        callback(result);
                    }
                    else
                    {
                        Debug.Log("GooglePlaySaveWrapper - OpenSavedGame() : Failed to open save game." + status);

                        result.isSuccessful = false;
                        // The status enum name becomes the error text that Save and Load pass on
                        // to their callers.
                        result.error = status.ToString();
                        callback(result);
                    }
                }
            );
        }

        private void WriteSaveGame(ISavedGameMetadata savedGame, byte[] savedData, TimeSpan totalPlaytime,
            Action<ServerResult> callback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            // Updates only the played time and a description stamped with the local time; other
            // metadata fields are left unchanged.
            builder = builder.WithUpdatedPlayedTime(totalPlaytime)
                .WithUpdatedDescription("Saved game at " + DateTime.Now);
            SavedGameMetadataUpdate updatedMetadata = builder.Build();
            // Writes the bytes and metadata to the opened snapshot. On any non-success status the
            // error is a fixed message rather than the status.
            savedGameClient.CommitUpdate(savedGame, updatedMetadata, savedData, (SavedGameRequestStatus status, ISavedGameMetadata game) =>
                {
                    ServerResult result = new ServerResult();

                    if (status == SavedGameRequestStatus.Success)
                    {
                        result.isSuccessful = true;
                        callback(result);
                    }
                    else
                    {
                        result.isSuccessful = false;
                        result.error = "Failed to write data to the server.";
                        callback(result);
                    }
                }
            );
        }

        /// <summary>
        /// Only the callback overload is supported; this one always throws.
        /// </summary>
        public ServerResult<byte[]> Load(string fileName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Open, then read: the snapshot metadata from OpenSavedGame goes to ReadBinaryData, and
        /// LoadResult turns its status and bytes into the result.
        /// </summary>
        public void Load(string fileName, Action<ServerResult<byte[]>> callback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            OpenSavedGame(fileName, result =>
                {
                    if (result.isSuccessful)
                    {
                        savedGameClient.ReadBinaryData(result.payload, (status, data) => LoadResult(status, data, callback));
                    }
                    else
                    {
                        Debug.LogWarning("GooglePlaySaveWrapper - Load() : Failed to open saved game, aborting write");
                        callback(new ServerResult<byte[]> { isSuccessful = false, error = result.error });
                    }
                }
            );
        }

        /// <summary>
        /// Wraps the read status and bytes. On failure payload stays null and error holds a fixed
        /// message.
        /// </summary>
        private void LoadResult(SavedGameRequestStatus status, byte[] data, Action<ServerResult<byte[]>> callback)
        {
            ServerResult<byte[]> result = new ServerResult<byte[]>();

            if (status == SavedGameRequestStatus.Success)
            {
                result.isSuccessful = true;
                result.payload = data;
                callback(result);
            }
            else
            {
                result.isSuccessful = false;
                result.error = "Failed to write data to the server.";
                callback(result);
            }
        }
    }
}
