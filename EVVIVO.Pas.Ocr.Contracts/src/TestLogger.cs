/*
 * Implements ILogger by writing every level, from Verbose to Fatal, to the console through
 * string.Format.
 */
using System;

namespace EVVIVO.Pas.Ocr.Contracts
{
    public class TestLogger : EVVIVO.Logging.Contracts.ILogger
    {
        /// <summary>
        /// Each method here formats the message with its args and prints one console line.
        /// </summary>
        public void Always(string message, params object[] args)
        {
            // string.Format reads braces as placeholders even when args is empty, so a literal
            // brace or an index beyond args throws FormatException.
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Critical(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Critical(string message, Exception exception, params object[] args)
        {
            // Only the formatted message is printed; the exception argument does not appear in the
            // output.
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Debug(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Error(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Error(string message, Exception exception, params object[] args)
        {
            // As with Critical, only the formatted message is written.
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Fatal(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Fatal(string message, Exception exception, params object[] args)
        {
            // Fatal prints the same way as every other level, so console output alone does not
            // show severity.
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Info(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Verbose(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }

        public void Warning(string message, params object[] args)
        {
            System.Console.WriteLine(string.Format(message, args));
        }
    }
}
