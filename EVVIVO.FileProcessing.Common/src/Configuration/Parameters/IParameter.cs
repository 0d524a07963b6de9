/*
 * Typed view of a parameter: a default value of type T plus the name, display text, grouping,
 * order and metadata that ParameterBase stores.
 */
using System.Collections.Generic;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    public interface IParameter<T>
    {
        T DefaultValue { get; set; }
        string Name { get; set; }
        string DisplayName { get; set; }
        string Description { get; set; }        
        string GroupName { get; set; }
        int Order { get; set; }
        Dictionary<string, string> Metadata { get; set; }
    }
}
