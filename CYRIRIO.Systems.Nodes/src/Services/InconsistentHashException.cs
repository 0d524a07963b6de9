/*
 * Exception that carries two hash strings, the last good one and the faulty one, alongside the
 * standard constructors.
 */
using System;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class InconsistentHashException : Exception
    {
        /// <summary>
        /// Only this constructor sets FaultyHash and LastGoodHash; the others leave both null.
        /// </summary>
        public InconsistentHashException(string msg, string lastGoodHash, string faultyHash) : base(msg)
        {
            FaultyHash = faultyHash;
            LastGoodHash = lastGoodHash;
        }

        public InconsistentHashException()
        {
        }

        public InconsistentHashException(string message)
            : base(message)
        {
        }

        public InconsistentHashException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public string FaultyHash { get; set; }
        public string LastGoodHash { get; set; }
    }
}
