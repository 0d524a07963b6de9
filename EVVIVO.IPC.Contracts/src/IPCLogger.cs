/*
 * Buffers a worker's log text in one StringBuilder per level. Each level method formats and
 * appends a line. MoveLogsTo then drains all eight buffers into a WorkResult, which
 * WorkResult.CreateResult and CreateErrorResult call, so each message carries exactly what was
 * logged since the previous one. Every write and drain takes the same lock, so a line lands whole
 * in one message or the next.
 */
using System.Text;

namespace EVVIVO.IPC.Contracts
{
    public interface IIpcLogger
    {
        void Always(string message, params object[] args);
        void Critical(string message, params object[] args);
        void Debug(string message, params object[] args);
        void Error(string message, params object[] args);
        void Fatal(string message, params object[] args);
        void Info(string message, params object[] args);
        void Verbose(string message, params object[] args);
        void Warning(string message, params object[] args);

        /// <summary>Moves the text logged since the last call into the log fields of <paramref name="result"/>.</summary>
        void MoveLogsTo<T>(WorkResult<T> result);
    }

    /// <summary>Keeps what a worker logs, level by level, until it travels to the host with the next message.</summary>
    public class IPCLogger : IIpcLogger
    {
        private readonly StringBuilder _always = new StringBuilder();
        private readonly StringBuilder _critical = new StringBuilder();
        private readonly StringBuilder _debug = new StringBuilder();
        private readonly StringBuilder _error = new StringBuilder();
        private readonly StringBuilder _fatal = new StringBuilder();
        private readonly StringBuilder _info = new StringBuilder();
        private readonly StringBuilder _verbose = new StringBuilder();
        private readonly StringBuilder _warning = new StringBuilder();

        public void Always(string message, params object[] args) => write(_always, message, args);
        public void Critical(string message, params object[] args) => write(_critical, message, args);
        public void Debug(string message, params object[] args) => write(_debug, message, args);
        public void Error(string message, params object[] args) => write(_error, message, args);
        public void Fatal(string message, params object[] args) => write(_fatal, message, args);
        public void Info(string message, params object[] args) => write(_info, message, args);
        public void Verbose(string message, params object[] args) => write(_verbose, message, args);
        public void Warning(string message, params object[] args) => write(_warning, message, args);

        public void MoveLogsTo<T>(WorkResult<T> result)
        {
            // Holds the lock across all eight buffers, so one write cannot be split between two
            // messages.
            lock (this)
            {
                result.AlwaysLog = take(_always);
                result.CriticalLog = take(_critical);
                result.DebugLog = take(_debug);
                result.ErrorLog = take(_error);
                result.FatalLog = take(_fatal);
                result.InfoLog = take(_info);
                result.VerboseLog = take(_verbose);
                result.WarningLog = take(_warning);
            }
        }

        /// <summary>
        /// Runs under the same lock as MoveLogsTo, so lines from different threads don't
        /// interleave.
        /// </summary>
        private void write(StringBuilder log, string message, object[] args)
        {
            lock (this)
            {
                // With no arguments, the message is appended as it is, braces included. With
                // arguments, string.Format is used and throws on a bad placeholder. For example,
                // Info("took {0} ms", 12) appends "took 12 ms" and a newline.
                log.AppendLine(args == null || args.Length == 0 ? message : string.Format(message, args));
            }
        }

        private static string take(StringBuilder log)
        {
            // Reads and clears together; callers hold the lock so that no line is lost between the
            // two steps.
            var text = log.ToString();
            log.Clear();
            return text;
        }
    }
}
