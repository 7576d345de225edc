/*
 * Picks a cloud save service by platform, then keeps the local user and that service in step.
 * Initialization must run before Login or Restore, which call _server without a null check. Login
 * loads user.sav or builds a default user and validates it, then either restores from the cloud or
 * saves. Each path passes the callback to Done, either directly or from the service's result
 * callback.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Serializer;
using LANTAVAN.Server.Local;
using UnityEngine;

namespace LANTAVAN.Server
{
    public static class ServerAssistant
    {
        private const string LocalFileName = "user.sav";
        private const string ServerFileName = "user_cloud.sav";
        private const string AmazonInstaller = "com.amazon.venezia";

        private static IServer _server;

        public static IServer Server { get { return _server; } }

        public static void Initialization(Action callback)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // An installer name that is not Amazon's, including none at all, gets the
                    // Google Play wrapper.
                    _server = Application.installerName == AmazonInstaller ? (IServer)new AmazonSaveWrapper() : new GooglePlaySaveWrapper();
                    break;
                case RuntimePlatform.IPhonePlayer:
                    _server = new IosSaveWrapper();
                    break;
                case RuntimePlatform.WindowsPlayer:
                    _server = new WindowsSaveWrapper();
                    break;
                default:
                    _server = new MockSaveWrapper();
                    break;
            }

            _server.Init(callback);
        }

        public static void Login(Action callback)
        {
            // The local save is read as bytes and decrypted, matching the secure form that Save
            // writes.
            if (FileIO.FileExists(LocalFileName))
            {
                UserAssistant.LocalUser = FileIO.Deserialize<User>(FileIO.ReadFromDisk<byte[]>(LocalFileName), true);
            }
            else
            {
                User user = new User();
                user.currency = Constants.INITIAL_COINS;
                user.charactersOwned = new List<ObscuredInt>(Constants.INITIAL_CHARACTERS);
                user.showAds = true;
                user.giftUnlockTier = Constants.INITIAL_GIFT_TIER;
                user.giftUnlockTime = Constants.INITIAL_GIFT_UNLOCK_TIME;
                UserAssistant.LocalUser = user;
            }

            // Both loaded and new users are validated before anything is merged or saved.
            Validate.User();

            // When the load brings nothing, Restore ends without writing, so a new user then has
            // no user.sav yet.
            if (_server.Authenticated())
            {
                Restore(callback);
            }
            else
            {
                Save(callback);
            }
        }

        public static void Save(Action callback)
        {
            // The same encrypted bytes go to disk and to the cloud, so either copy decodes with
            // Deserialize(..., true).
            byte[] data = FileIO.SerializeToBytes(UserAssistant.LocalUser, true);
            FileIO.WriteToDisk(data, LocalFileName);

            // This checks _server for null, unlike Login and Restore, so Save also works before
            // Initialization and then writes only to disk.
            if (_server != null && _server.Authenticated())
            {
                _server.Save(ServerFileName, data, result => Done(callback));
            }
            else
            {
                Done(callback);
            }
        }

        public static void Restore(Action callback)
        {
            if (!_server.Authenticated())
            {
                Done(callback);
                return;
            }

            _server.Load(ServerFileName, result =>
            {
                // A failed load or an empty payload leaves the local user unchanged and not saved
                // again.
                if (result.isSuccessful && result.payload != null && result.payload.Length > 0)
                {
                    // The cloud user is merged into the existing LocalUser, which is never
                    // replaced here. Validating again and then saving writes the merged result to
                    // both disk and cloud.
                    UserAssistant.LocalUser.Merge(FileIO.Deserialize<User>(result.payload, true));
                    Validate.User();
                    Save(callback);
                }
                else
                {
                    Done(callback);
                }
            });
        }

        private static void Done(Action callback)
        {
            // A null callback is allowed; Done then simply returns.
            if (callback != null)
            {
                callback.Invoke();
            }
        }
    }
}
