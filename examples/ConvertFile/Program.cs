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
            var locator = new FileTypeLocator();
            var inputMimeType = locator.GetMimeTypeFromName(args[0]);
            var extension = args[1] == "application/pdf" ? "pdf" : args[1] == "image/tiff" ? "tif" : "png";
            Directory.CreateDirectory(args[2]);

            try
            {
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
            }
            catch (Exception e)
            {
                // a converter whose engine is not licensed fails to load; its refusal is the innermost exception
                while (e.InnerException != null)
                    e = e.InnerException;
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }
    }
}
