/*
 * Writes log messages to the console, each line prefixed with the name of its level. Every level
 * method forwards to Log and passes its own name as that prefix.
 */
using System;
using System.Runtime.CompilerServices;

using EVVIVO.Logging.Contracts;

namespace EVVIVO.ScanHost
{
	public class ConsoleLogger : ILogger
	{
		/// <summary>
		/// When a caller leaves level out, CallerMemberName fills in the calling member's name.
		/// </summary>
		public void Log(string message, object[] args, [CallerMemberName] string level = "")
		{
			// For example, Info("Page {0}", 3) prints "Info : Page 3". With null or empty args the
			// message is printed as it is, so braces in it never reach string.Format.
			Console.WriteLine(level + " : " + (args == null || args.Length == 0 ? message : string.Format(message, args)));
		}

		public void Always(string message, params object[] args)
		{
			Log(message, args, nameof(Always));
		}

		public void Debug(string message, params object[] args)
		{
			Log(message, args, nameof(Debug));
		}

		public void Info(string message, params object[] args)
		{
			Log(message, args, nameof(Info));
		}

		public void Verbose(string message, params object[] args)
		{
			Log(message, args, nameof(Verbose));
		}

		public void Perf(string message, params object[] args)
		{
			Log(message, args, nameof(Perf));
		}

		public void Warning(string message, params object[] args)
		{
			Log(message, args, nameof(Warning));
		}

		public void Error(string message, params object[] args)
		{
			Log(message, args, nameof(Error));
		}

		public void Error(string message, Exception exception, params object[] args)
		{
			Log(message, args, nameof(Error));
		}

		public void Fatal(string message, params object[] args)
		{
			Log(message, args, nameof(Fatal));
		}

		public void Fatal(string message, Exception exception, params object[] args)
		{
			Log(message, args, nameof(Fatal));
		}

		public void Critical(string message, params object[] args)
		{
			Log(message, args, nameof(Critical));
		}

		public void Critical(string message, Exception exception, params object[] args)
		{
			Log(message, args, nameof(Critical));
		}
	}
}
