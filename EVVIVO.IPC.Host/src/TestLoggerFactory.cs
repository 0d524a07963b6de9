using System;
using EVVIVO.Logging.Contracts;

namespace EVVIVO.IPC.Host
{
    /// <summary>The host's logger factory when the program registers none of its own: its loggers write to the console.</summary>
    public class TestLoggerFactory : ILoggerFactory
    {
        /// <summary>
        /// Each logger is named by the short type name, without the namespace.
        /// </summary>
        public ILogger Create(Type type)
        {
            return new ConsoleLogger(type.Name);
        }

        private class ConsoleLogger : ILogger
        {
            private readonly string _source;

            public ConsoleLogger(string source)
            {
                _source = source;
            }

            public void Always(string message, params object[] args) => write("Always", message, null, args);
            public void Critical(string message, params object[] args) => write("Critical", message, null, args);
            public void Critical(string message, Exception exception, params object[] args) => write("Critical", message, exception, args);
            public void Debug(string message, params object[] args) => write("Debug", message, null, args);
            public void Error(string message, params object[] args) => write("Error", message, null, args);
            public void Error(string message, Exception exception, params object[] args) => write("Error", message, exception, args);
            public void Fatal(string message, params object[] args) => write("Fatal", message, null, args);
            public void Fatal(string message, Exception exception, params object[] args) => write("Fatal", message, exception, args);
            public void Info(string message, params object[] args) => write("Info", message, null, args);
            public void Verbose(string message, params object[] args) => write("Verbose", message, null, args);
            public void Warning(string message, params object[] args) => write("Warning", message, null, args);

            private void write(string level, string message, Exception exception, object[] args)
            {
                // Worker logs and exception texts come as the message itself, braces and all: only format what has arguments.
                var text = args == null || args.Length == 0 ? message : string.Format(message, args);
                // For example, Error("Failed {0}", ex, 3) from WorkQueue prints "Error WorkQueue:
                // Failed 3", with the exception text on the next line.
                Console.WriteLine($"{level} {_source}: {text}{(exception == null ? "" : Environment.NewLine + exception)}");
            }
        }
    }
}
