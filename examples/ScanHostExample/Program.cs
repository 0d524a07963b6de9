/*
 * Lists the scanners that ScanHost reports, then starts a duplex, 150 dpi, grayscale A4 scan on
 * the first one into the given folder, printing each page path, completion and any messages
 * through callbacks.
 */
using System;
using System.IO;

using EVVIVO.ScanHost.Contracts.Configuration.Profile;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

namespace ScanHostExample
{
	/// <summary>Lists the scanners and scans one batch to a folder (the first argument), printing each page.</summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			// Defaults to a scans folder in the current directory, made absolute.
			string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "scans");
			Directory.CreateDirectory(folder);
			string installationPath = AppDomain.CurrentDomain.BaseDirectory;
			var logger = new EVVIVO.ScanHost.ConsoleLogger();

			var scanners = EVVIVO.ScanHost.ScanHost.GetScanners(logger, installationPath);
			foreach (var scanner in scanners)
			{
				Console.WriteLine("Scanner {0}: {1} ({2})", scanner.ScannerId, scanner.ScannerName, scanner.ScannerType);
			}

			var settings = new ScanSettings { Mode = ColorMode.GrayScale, Resolution = 150, Type = ScanType.Duplex, Size = PaperSize.A4 };
			// When no scanner is reported, scanners[0] throws before any scan starts.
			EVVIVO.ScanHost.ScanHost.BeginScan(scanners[0], logger,
				(path, compressed) => Console.WriteLine("Page: {0}{1}", path, compressed ? " (compressed)" : ""),
				() => Console.WriteLine("Scan complete"),
				messages => messages.ForEach(m => Console.WriteLine("Message: " + m)),
				settings, folder, true, installationPath);
		}
	}
}
