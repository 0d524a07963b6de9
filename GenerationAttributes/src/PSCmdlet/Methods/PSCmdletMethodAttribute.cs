/*
 * Defines two enums and a method attribute that pairs a PSCmdletMethod choice and a PSCmdletWrite
 * choice with a verb, an optional parameter set and an optional noun override.
 */
using System;


namespace GenerationAttributes.PSCmdlet.Methods
{
    public enum PSCmdletMethod
    {
        BeginProcessing,
        EndProcessing,
        ProcessRecord,
        StopProcessing
    }

    public enum PSCmdletWrite
    {
        /// <summary>
        /// None is the first member, so it is the value zero and the enum's default.
        /// </summary>
        None,
        WriteCommandDetail,
        WriteDebug,
        WriteError,
        WriteObject,
        WriteObjectEnumerateCollection,
        WriteObjectResistant,
        WriteProgress,
        WriteVerbose,
        WriteWarning
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PSCmdletMethodAttribute : Attribute
    {
        public PSCmdletWrite WriteType { get; set; }
        public PSCmdletMethod MethodType { get; set; }
        public string Verb { get; set; }
        public string OverrideNoun { get; set; }
        public string ParameterSet { get; set; }


        /// <summary>
        /// Only the method kind, write kind and verb are required; the parameter set and noun
        /// override stay null when omitted.
        /// </summary>
        public PSCmdletMethodAttribute(PSCmdletMethod psCmdletMethod, PSCmdletWrite psCmdletWrite, string verb, string parameterSet = null, string overrideNoun = null)
        {
            WriteType = psCmdletWrite;
            MethodType = psCmdletMethod;
            Verb = verb;
            OverrideNoun = overrideNoun;
            ParameterSet = parameterSet;
        }
    }
}
