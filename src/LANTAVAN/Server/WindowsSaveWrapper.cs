/*
 * An IServer backend with no storage. Init logs and runs any callback at once, and Authenticated
 * always returns false. Save and both Load overloads throw NotSupportedException.
 */
using System;
using UnityEngine;

namespace LANTAVAN.Server
{
    public class WindowsSaveWrapper : IServer
    {
        public void Init(Action callback)
        {
            Debug.Log("WindowsSaveWrapper - Initialized.");

            if (callback != null)
            {
                callback.Invoke();
            }
        }

        public bool Authenticated()
        {
            return false;
        }

        /// <summary>
        /// Throws rather than reporting failure through the callback, so callers get an exception
        /// instead of a ServerResult.
        /// </summary>
        public void Save(string fileName, byte[] state, Action<ServerResult> callback)
        {
            throw new NotSupportedException();
        }

        public ServerResult<byte[]> Load(string fileName)
        {
            throw new NotSupportedException();
        }

        public void Load(string fileName, Action<ServerResult<byte[]>> callback)
        {
            throw new NotSupportedException();
        }
    }
}
