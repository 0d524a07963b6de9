using System;

namespace EVVIVO.Logging.Contracts
{
    public interface ILoggerFactory
    {
        /// <summary>
        /// Keyed by Type, so callers pass the class that will log.
        /// </summary>
        ILogger Create(Type type);
    }
}
