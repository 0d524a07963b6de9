/*
 * Names a parameter set for a parameter; AllowMultiple lets one parameter carry several sets, and
 * each can be flagged to exclude the web service.
 */
using System;

namespace GenerationAttributes.PSCmdlet.Parameter
{
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = true)]
    public class PSCmdletParamSetAttribute : Attribute
    {
        public string ParamSetName { get; set; }
        public bool ExcludeWebService { get; set; }
        public PSCmdletParamSetAttribute(string paramSetName, bool excludeWebService = false)
        {
            ParamSetName = paramSetName;
            ExcludeWebService = excludeWebService;
        }
    }
}
