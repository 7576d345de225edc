/*
 * Stores and loads save data through iCloudManager's key-value calls, which answer through static
 * events. Init subscribes to those events and starts the manager. The init event sets the flag
 * that Authenticated returns, and the data event turns the received value into a ServerResult for
 * the latest Load callback. Save reports success as soon as setData is called.
 */
using System;
using UnityEngine;

namespace LANTAVAN.Server
{
    public class IosSaveWrapper : IServer
    {
        private bool _initialized;
        /// <summary>
        /// Holds only the latest Load callback. A second Load before data arrives replaces the
        /// first, so the first caller is never answered.
        /// </summary>
        private Action<ServerResult<byte[]>> _onLoadComplete;
        private Action _onInitComplete;

        /// <summary>
        /// The callback runs from OnCloundInitAction, not here, so it fires only when the init
        /// event arrives.
        /// </summary>
        public void Init(Action callback)
        {
            iCloudManager.OnCloundInitAction += OnCloundInitAction;
            iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedAction;
            iCloudManager.Instance.init();

            Debug.Log("IosSaveWrapper - Initialized.");
            
            if (callback != null)
            {
                _onInitComplete = callback;
            }
        }

        /// <summary>
        /// Sets the flag from the result either way, then runs the stored init callback. Callers
        /// therefore continue even when init failed and must check Authenticated.
        /// </summary>
        private void OnCloundInitAction(ISN_Result result)
        {
            if (result.IsSucceeded)
            {
                _initialized = true;
            }
            else
            {
                _initialized = false;
            }

            if (_onInitComplete != null)
            {
                _onInitComplete();
            }
        }

        /// <summary>
        /// Empty data counts as a failure with no payload; otherwise the raw bytes become the
        /// payload.
        /// </summary>
        private void OnCloudDataReceivedAction(iCloudData data)
        {
            ServerResult<byte[]> result = new ServerResult<byte[]>();

            if (data.IsEmpty)
            {
                Debug.Log("IosSaveWrapper - Load() : Failed to load user data from the server, data is empty.");

                result.isSuccessful = false;
                result.error = "iCloud returned empty data object.";
            }
            else
            {
                Debug.Log("IosSaveWrapper - Load() : Successfully loaded user data from the server.");
                result.isSuccessful = true;
                result.payload = data.bytesValue;
            }

            if (_onLoadComplete != null)
            {
                _onLoadComplete(result);
            }
        }

        public bool Authenticated()
        {
            return _initialized;
        }

        /// <summary>
        /// The result is always successful because setData gives no status here. callback must be
        /// non-null, since it is invoked directly.
        /// </summary>
        public void Save(string fileName, byte[] data, Action<ServerResult> callback)
        {
            Debug.Log("IosSaveWrapper - Save() : Attempting to save user data to the server.");
            iCloudManager.Instance.setData(fileName, data);

            ServerResult result = new ServerResult();
            result.isSuccessful = true;

            callback.Invoke(result);
        }

        public ServerResult<byte[]> Load(string fileName)
        {
            throw new NotSupportedException();
        }

        public void Load(string fileName, Action<ServerResult<byte[]>> callback)
        {
            Debug.Log("IosSaveWrapper - Load() : Attempting to load user data from the server.");

            _onLoadComplete = callback;
            iCloudManager.Instance.requestDataForKey(fileName);
        }
    }
}
