/*
 * An IServer backend that keeps saves on local disk through FileIO and always reports itself as
 * authenticated. Save and both Load overloads catch any exception and turn it into a failed
 * ServerResult whose error is the exception message. Disk errors therefore reach the caller as
 * results, not as exceptions.
 */
using System;
using LANTAVAN.Serializer;
using UnityEngine;

namespace LANTAVAN.Server
{
    public class MockSaveWrapper : IServer
    {
        public void Init(Action callback)
        {
            Debug.Log("MockSaveWrapper - Initialized.");

            if (callback != null)
            {
                callback.Invoke();
            }
        }

        public bool Authenticated()
        {
            return true;
        }

        /// <summary>
        /// Writes state as given under fileName; on success error stays null.
        /// </summary>
        public void Save(string fileName, byte[] state, Action<ServerResult> callback)
        {
            ServerResult result = new ServerResult();

            try
            {
                FileIO.WriteToDisk(state, fileName);
                result.isSuccessful = true;

                callback(result);
            }
            catch (Exception e)
            {
                result.isSuccessful = false;
                result.error = e.Message;

                callback(result);
            }
        }

        /// <summary>
        /// Synchronous counterpart of the callback Load: it reads the stored value back as a byte
        /// array and returns the result instead of invoking a callback.
        /// </summary>
        public ServerResult<byte[]> Load(string fileName)
        {
            ServerResult<byte[]> result = new ServerResult<byte[]>();

            try
            {
                result.payload = FileIO.ReadFromDisk<byte[]>(fileName);
                result.isSuccessful = true;
                
                return result;
            }
            catch (Exception e)
            {
                result.isSuccessful = false;
                result.error = e.Message;
                
                return result;
            }
        }

        public void Load(string fileName, Action<ServerResult<byte[]>> callback)
        {
            ServerResult<byte[]> result = new ServerResult<byte[]>();

            try
            {
                result.payload = FileIO.ReadFromDisk<byte[]>(fileName);
                result.isSuccessful = true;

                callback(result);
            }
            catch (Exception e)
            {
                result.isSuccessful = false;
                result.error = e.Message;

                callback(result);
            }
        }
    }
}
