/*
 * Result types used by the save backends. isSuccessful flags the outcome and error carries text on
 * failure; the generic form adds a payload such as loaded bytes.
 */
using System;

namespace LANTAVAN.Server
{
    public class ServerResult<T>
    {
        public bool isSuccessful;
        public T payload;
        public String error;
    }

    public class ServerResult
    {
        public bool isSuccessful;
        public String error;
    }

    public class ServerError
    {
        public enum Code
        {
            FailedToLogin,
            FailedToSave,
            FailedToLoad
        }
    }
}
