/*
 * Bridges Microsoft.Extensions.Logging calls onto an EVVIVO Contracts logger. MsLoggerInterop
 * drops entries below its minimum level, builds the text with the caller's formatter, appends any
 * exception text, maps the Microsoft level to a Contracts level and calls the matching method on
 * the wrapped logger. MsLoggerProviderInterop builds one MsLoggerInterop lazily and returns that
 * same instance for every category.
 */
using System;

namespace EVVIVO.Logging.Multicast.MsSQLiteProvider
{
    public class MsLoggerInterop : Microsoft.Extensions.Logging.ILogger {
        private static readonly string _loglevelPadding = ": ";
        private readonly string         categoryName;
        /// <summary>
        /// Receives every entry that passes the level filter; the Contracts level chosen by
        /// convertLogLevel picks which of its methods is called.
        /// </summary>
        private readonly EVVIVO.Logging.Contracts.ILogger klLogger;
        private static readonly string _messagePadding;
        private static readonly string _newLineWithMessagePadding;

        /// <summary>
        /// Minimum Microsoft level that is let through, compared in IsEnabled.
        /// </summary>
        public Microsoft.Extensions.Logging.LogLevel LogLevel { get; }

        public MsLoggerInterop(Microsoft.Extensions.Logging.LogLevel logLevel, string categoryName, EVVIVO.Logging.Contracts.ILogger klLogger)
        {
            LogLevel          = logLevel;
            this.categoryName = categoryName;
            this.klLogger       = klLogger;
        }

        public IDisposable BeginScope<TState>(TState state) => null;

        /// <summary>
        /// Relies on the numeric order of the Microsoft enum (Trace 0 up to Critical 5). For
        /// example, a minimum of Warning (3) lets Error (4) through and rejects Debug (1).
        /// </summary>
        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            return LogLevel <= logLevel;
        }

        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel)) {
                return;
            }

            if (formatter == null) {
                throw new ArgumentNullException(nameof(formatter));
            }

            string message = formatter(state, exception);
            // An entry is written only if it has text or carries an exception, so an empty message
            // with no exception is dropped.
            if (!String.IsNullOrEmpty(message) || exception != null) {
                WriteMessage(logLevel, eventId.Id, message, exception);
            }
        }

        /// <summary>
        /// A null message becomes an empty string, and a non-null exception's ToString output is
        /// added after a newline. For example, "save failed" with an exception gives "save
        /// failed\n" followed by the exception text.
        /// </summary>
        public virtual void WriteMessage(Microsoft.Extensions.Logging.LogLevel logLevel, int eventId, string message, Exception exception)
        {
            string msg = ( message ?? "" );
            if( exception != null ) {
                msg += "\n" + exception.ToString();
            }

            // Any Contracts level without a case here is written through Always.
            switch( convertLogLevel(logLevel) ) {
                case Contracts.LoggingLevel.Critical: this.klLogger.Critical(msg); break;
                case Contracts.LoggingLevel.Error:    this.klLogger.Error(msg);    break;
                case Contracts.LoggingLevel.Warning:  this.klLogger.Warning(msg);  break;
                case Contracts.LoggingLevel.Verbose:  this.klLogger.Verbose(msg);  break;
                case Contracts.LoggingLevel.Info:     this.klLogger.Info(msg);     break;
                case Contracts.LoggingLevel.Always:   this.klLogger.Always(msg);   break;
                default:                  this.klLogger.Always(msg);   break;
            }
        }

        /// <summary>
        /// Debug maps to Info and Trace to Verbose. Information has no case, so it reaches the
        /// default and becomes Always, as does None.
        /// </summary>
        private static EVVIVO.Logging.Contracts.LoggingLevel convertLogLevel(Microsoft.Extensions.Logging.LogLevel logLevel) {
            switch( logLevel ) {
                case Microsoft.Extensions.Logging.LogLevel.Critical:    return EVVIVO.Logging.Contracts.LoggingLevel.Critical;
                case Microsoft.Extensions.Logging.LogLevel.Error:       return EVVIVO.Logging.Contracts.LoggingLevel.Error;
                case Microsoft.Extensions.Logging.LogLevel.Warning:     return EVVIVO.Logging.Contracts.LoggingLevel.Warning;
                case Microsoft.Extensions.Logging.LogLevel.Debug:       return EVVIVO.Logging.Contracts.LoggingLevel.Info;
                case Microsoft.Extensions.Logging.LogLevel.Trace:       return EVVIVO.Logging.Contracts.LoggingLevel.Verbose;
                default:                                                return EVVIVO.Logging.Contracts.LoggingLevel.Always;
            }
        }

        private static string GetLogLevelString(Microsoft.Extensions.Logging.LogLevel logLevel) {
            switch (logLevel) {
                case Microsoft.Extensions.Logging.LogLevel.Trace:       return "trce";
                case Microsoft.Extensions.Logging.LogLevel.Debug:       return "dbug";
                case Microsoft.Extensions.Logging.LogLevel.Information: return "info";
                case Microsoft.Extensions.Logging.LogLevel.Warning:     return "warn";
                case Microsoft.Extensions.Logging.LogLevel.Error:       return "fail";
                case Microsoft.Extensions.Logging.LogLevel.Critical:    return "crit";
                default:                                                throw new ArgumentOutOfRangeException(nameof(logLevel));
            }
        }
    }

    /// <summary>
    /// Hands out a single logger that carries the provider's level and wrapped Contracts logger.
    /// </summary>
    public class MsLoggerProviderInterop : Microsoft.Extensions.Logging.ILoggerProvider, System.IDisposable
    {
        public Microsoft.Extensions.Logging.LogLevel LogLevel { get; }

        private Microsoft.Extensions.Logging.ILogger logger { get; set; }
        private Contracts.ILogger KlLogger                   { get; }

        public MsLoggerProviderInterop(Microsoft.Extensions.Logging.LogLevel logLevel, EVVIVO.Logging.Contracts.ILogger klLogger) {
            this.LogLevel = logLevel;
            this.KlLogger = klLogger;
        }

        /// <summary>
        /// The first call creates the logger using that call's categoryName. Later calls return the
        /// same object whatever category they pass.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName) {
            this.logger = this.logger ?? new MsLoggerInterop( this.LogLevel, categoryName, this.KlLogger );
            return this.logger; // returning a Singleton logger
        }

        public void Dispose() { }
    }

}
