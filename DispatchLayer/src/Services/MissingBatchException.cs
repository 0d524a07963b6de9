/*
 * Internal Exception subtype that adds no members. Its four constructors forward to Exception's
 * matching ones, including the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace DispatchLayer.Services
{
    internal class MissingBatchException : Exception
    {
        public MissingBatchException()
        {
        }

        public MissingBatchException(string message) : base(message)
        {
        }

        public MissingBatchException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected MissingBatchException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
