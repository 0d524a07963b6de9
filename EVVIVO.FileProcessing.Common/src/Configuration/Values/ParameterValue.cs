/*
 * Generic name and value pair, shown in the debugger as its name and value.
 */
using System;
using System.Diagnostics;

namespace EVVIVO.FileProcessing.Common.Configuration.Values
{
    [Serializable]
    [DebuggerDisplay("Name = {Name}, Value = {Value}")]
    public class ParameterValue<T>
    {
        public string Name { get; set; }
        public T Value { get; set; }
    }
}
