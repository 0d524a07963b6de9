using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Factory;
using System;
using System.IO;

namespace ConvertFile
{
    /// <summary>
    /// Example: the factory loads the converter plug-ins from this program's folder, takes the converter
    /// between the input file's MIME type and the one asked for, and writes the converted pages.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: ConvertFile <input file> <output MIME type> <output folder>");
                return 2;
            }
            // The OmniPage and Aspose stand-ins are unlicensed until their test-only switches are set; no licence key exists.
            Kofax.OmniPageCSDK.Objects.Engine.SetLicensedForTesting();
            Aspose.Licensing.SetLicensedForTesting();

            var locator = new FileTypeLocator();
            var inputMimeType = locator.GetMimeTypeFromName(args[0]);
            var extension = args[1] == "application/pdf" ? "pdf" : args[1] == "image/tiff" ? "tif" : "png";
            Directory.CreateDirectory(args[2]);

            using (var factory = new FileProcessingFactory(AppDomain.CurrentDomain.BaseDirectory))
            {
                var converter = factory.GetConverterByName(inputMimeType, args[1]);
                if (converter == null)
                {
                    Console.Error.WriteLine($"No plug-in converts {inputMimeType} to {args[1]}.");
                    return 1;
                }
                var parameters = converter.GetConvertConfigDefinition().BuildDefaultValues();
                var input = locator.GetFileType(inputMimeType, File.OpenRead(args[0]));
                foreach (var page in converter.Convert(new[] { input }, i => Path.Combine(args[2], $"page{i + 1}.{extension}"), parameters))
                    Console.WriteLine(page);
            }
            return 0;
        }
    }
}
