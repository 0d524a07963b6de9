/*
 * Exception raised for cache database failures, with a message and an optional inner cause.
 */
using System;

namespace Capture.Core.Data.Exceptions
{
    public class CacheDatabaseException : Exception
    {
        public CacheDatabaseException(String message) : base(message) { }
        public CacheDatabaseException(String message, Exception innerException) : base(message, innerException) { }
    }
}
