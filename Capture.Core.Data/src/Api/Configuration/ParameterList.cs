/*
 * Groups parameters into four typed lists: Boolean, integer, string and string-array values. The
 * implicit conversion from String parses text through
 * ParameterListLogic.GetParametersFromPowershellString. ToString formats the lists back through
 * GetPowershellStringFromParameters, which lets ScheduledJob keep both a text form and a parsed
 * form.
 */
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    public class ParameterList
    {
        
        public List<BooleanParameterValue> BooleanParameters { get; set; }
        public List<IntegerParameterValue> IntegerParameters { get; set; }
        public List<StringParameterValue> StringParameters { get; set; }
        public List<StringParameterValueArray> StringArrayParameters { get; set; }
        
        /// <summary>
        /// All four lists start empty and non-null, so callers can add to them without checks.
        /// </summary>
        public ParameterList()
        {
            this.BooleanParameters = new List<BooleanParameterValue>();
            this.IntegerParameters = new List<IntegerParameterValue>();
            this.StringParameters = new List<StringParameterValue>();
            this.StringArrayParameters = new List<StringParameterValueArray>();
        }

        public static implicit operator ParameterList(String parameters)
        {
            return Capture.Core.Data.Configuration.ParameterListLogic.GetParametersFromPowershellString(parameters);
        }

        public override string ToString()
        {
            return Capture.Core.Data.Configuration.ParameterListLogic.GetPowershellStringFromParameters(this);
        }
    }
}
