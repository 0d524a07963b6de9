using System;

namespace CYRIRIO.Common.Contracts.Exceptions
{
    /// <summary>
    /// Thrown when a node is projected as a type that it is not.
    /// </summary>
    public class InvalidProjectionException : Exception
    {
        public InvalidProjectionException(string message)
            : base(message)
        {
        }
    }
}
