/*
 * A platform's cloud save service: initialising it, checking sign-in, and saving or loading named
 * byte blobs.
 */
using System;

namespace LANTAVAN.Server
{
    public interface IServer
    {
        void Init(Action callback);
        bool Authenticated();
        void Save(string fileName, byte[] state, Action<ServerResult> callback);
        ServerResult<byte[]> Load(string fileName);
        void Load(string fileName, Action<ServerResult<byte[]>> callback);
    }
}
