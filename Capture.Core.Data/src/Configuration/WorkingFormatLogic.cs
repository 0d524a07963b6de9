/*
 * Exposes one generated API operation that builds a WorkingFormat description from caller
 * parameters. Each parameter is unwrapped together with a default value, then grouped into TIFF
 * options, optional Outlook options and top-level flags. The assembled object is returned as the
 * payload of an ApiReturn. Nothing is stored or checked here beyond what the parameter attributes
 * declare.
 */
using Capture.Core.Data.Api.WorkingFormat;
using ApiGenerator.Contracts;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration
{
    [GenerateApi(ApiTarget.PsProvider, ApiTarget.Wcf)]
    public class WorkingFormatLogic
    {
        /// <summary>
        /// The two compression parameters are marked Required within parameter sets named Bitonal
        /// and Color, and both values are copied into TiffOptions unchanged.
        /// </summary>
        [ApiMethod(Noun = "WorkingFormat", Verb = "New")]
        public static ApiReturn<global::Capture.Core.Data.Api.WorkingFormat.WorkingFormat> New(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Required]
            ApiParameter<int> bitDepth,
            [Required]
            ApiParameter<int> dpi,
            [Required]
            ApiParameter<bool> errorUnsupportedFileTypes,

            [Required]
            [ParamSet("Bitonal")]
            ApiParameter<BitonalCompression?> bitonalCompression = null,

            [Required]
            [ParamSet("Color")]
            ApiParameter<ColorCompression?> colorCompression = null,

            ApiParameter<OutlookConversion?> outlookConversion = null,
            ApiParameter<bool> useOriginalFiles = null,
            ApiParameter<bool?> errorMissingAttachments = null,
            ApiParameter<bool> trusted = null,
            ApiParameter<int> jpgCompression = null
        )
        {
            var result = new ApiReturn<global::Capture.Core.Data.Api.WorkingFormat.WorkingFormat>();

            // Each call pairs a parameter with the default written beside it, such as true for
            // errorUnsupportedFileTypes, false for trusted and 50 for jpgCompression.
            var _cluster    = (Cluster)GenerateApiHelper.GetApiParameterValue(cluster, null);
            var _bitDepth   = GenerateApiHelper.GetApiParameterValue(bitDepth, 0);
            var _dpi        = GenerateApiHelper.GetApiParameterValue(dpi, 0);
            var _errorUnsupportedFileTypes = GenerateApiHelper.GetApiParameterValue(errorUnsupportedFileTypes, true);
            var _bitonalCompression        = GenerateApiHelper.GetApiParameterValue(bitonalCompression, null);
            var _colorCompression          = GenerateApiHelper.GetApiParameterValue(colorCompression, null);
            var _outlookConversion         = GenerateApiHelper.GetApiParameterValue(outlookConversion, null);
            var _useOriginalFiles          = GenerateApiHelper.GetApiParameterValue(useOriginalFiles, false);
            var _errorMissingAttachments   = GenerateApiHelper.GetApiParameterValue(errorMissingAttachments, null);
            var _trusted                   = GenerateApiHelper.GetApiParameterValue(trusted, false);
            var _jpgCompression            = GenerateApiHelper.GetApiParameterValue(jpgCompression, 50);

            // Outlook options are built only when an Outlook conversion is given; otherwise
            // _OutlookOptions is null and errorMissingAttachments is ignored. When a conversion is
            // given but errorMissingAttachments is null, it becomes false.
            var workingFormat = new global::Capture.Core.Data.Api.WorkingFormat.WorkingFormat
            {
                _TiffOptions = new TiffOptions
                {
                    _ColorCompression = _colorCompression,
                    _BitonalCompression = _bitonalCompression,
                    _Bitdepth = _bitDepth,
                    _Dpi = _dpi,
                    _JPGCompression = _jpgCompression
                },
                _OutlookOptions = _outlookConversion == null ? null : new OutlookOptions { _OutlookConversion = _outlookConversion, ErrorMissingAttachments = _errorMissingAttachments ?? false},
                ErrorUnsupportedFileType = _errorUnsupportedFileTypes,
                Trusted = _trusted,
                UseOriginalFiles = _useOriginalFiles
            };
            // Only Payload is set here; every other member of the returned ApiReturn keeps the
            // value its constructor gives it.
            result.Payload = workingFormat;

            return result;
        }
    }
}
