/*
 * Pairs a language with a dictionary of resource strings. Both are plain settable properties with
 * no initial values, so Resources starts null.
 */
using System.Collections.Generic;

namespace EVVIVO.FileProcessing.Common.Configuration
{
    public interface ILocalizationResource
    {
        string Language { get; set; }
        Dictionary<string, string> Resources { get; set; }
    }

    public class LocalizationResource : ILocalizationResource
    {
        public string Language { get; set; }
        public Dictionary<string, string> Resources { get; set; }
    }
}
