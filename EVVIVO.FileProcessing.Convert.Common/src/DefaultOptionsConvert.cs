/*
 * Declares the string keys for conversion settings, registers default values for seven of them on
 * a configuration builder, and checks that a parameter list carries the ColorDepth and DPI integer
 * settings. Registration and the check use the same constants, so renaming a key here changes both
 * at once.
 */
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using System;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Common {
    public static class DefaultOptionsConvert {
        public const string ColorDepthName = "ColorDepth";
        public const string Compression = "Compression";
        public const string DPI = "DPI";
        public const string Condense = "Condense";
        public const string JpegQuality = "JpegQuality";
        public const string Width = "Width";
        public const string Height = "Height";
        public const string ConfigureFiles = "ConfigureFiles";
        public const string PagesToConvertJson = "PagesToConvertJson";
        public const string TempDirectory = "TempDirectory";
        public const string MaxPagesToConvert = "MaxPagesToConvert";
        public const string ResultingColumnNames = "resultingcolumnnames";
        public const string CloseStream = "CloseStream";

        /// <summary>
        /// Registers seven settings and returns the same builder so calls can be chained.
        /// requireConfig only sets the default of ConfigureFiles. The Compression default is stored
        /// as the enum name string "LZW", not as the enum value.
        /// </summary>
        public static IConfigurationBuilder GetDefaultConvertToTIFFOptions(this IConfigurationBuilder builder, bool requireConfig = false) {
            builder.AddIntegerConfigSetting(ColorDepthName)
                .WithDefaultValue(24);

            builder.AddEnumConfigSetting<FileCompression>(Compression)
                .WithDefaultValue(FileCompression.LZW.ToString());

            builder.AddIntegerConfigSetting(DPI)
                .WithDefaultValue(300);

            builder.AddIntegerConfigSetting(JpegQuality)
                .WithDefaultValue(100);

            builder.AddBoolConfigSetting(ConfigureFiles)
                .WithDefaultValue(requireConfig);

            builder.AddBoolConfigSetting(CloseStream)
                .WithDefaultValue(true);

            builder.AddBoolConfigSetting(Condense)
                .WithDefaultValue(false);

            return builder;
        }

        /// <summary>
        /// Checks names only, never values, and never returns false: each failure throws
        /// NullReferenceException instead.
        /// </summary>
        public static bool ConfirmRequiredConvertToTiff(ParameterList convertParameters) {
            if (convertParameters == null) {
                throw new NullReferenceException("Parameters should be supplied");
            }

            // All is true when no integer parameter has this exact, case-sensitive name, and also
            // when the list is empty. An empty list therefore fails here before the DPI check
            // runs.
            if (convertParameters.IntegerParameters.All(x => x.Name != ColorDepthName)) {
                throw new NullReferenceException("Color Depth name parameter is missing");
            }

            if (convertParameters.IntegerParameters.All(x => x.Name != DPI)) {
                throw new NullReferenceException("DPI name parameter is missing");
            }

            return true;
        }
    }
}
