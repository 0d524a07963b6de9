/*
 * Describes a parameter's pipeline input, position and acceptance of null or empty strings, set
 * through one of three constructors.
 */
using System;

namespace GenerationAttributes.PSCmdlet.Parameter
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PSCmdletParamAttribute : Attribute
    {
        public bool ValueFromPipeline { get; set; }
        public bool AllowNull { get; set; }
        public bool AllowEmptyString { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Unlike the other constructors, this one turns pipeline input on and leaves Position at
        /// 0.
        /// </summary>
        public PSCmdletParamAttribute()
        {
            ValueFromPipeline = true;
        }

        public PSCmdletParamAttribute(bool valueFromPipeline = false)
        {
            ValueFromPipeline = valueFromPipeline;
        }

        /// <summary>
        /// Here Position defaults to -1, while the other two constructors leave it at 0.
        /// </summary>
        public PSCmdletParamAttribute(bool valueFromPipeline = false, int position = -1, bool allowNull = false, bool allowEmptyString = false)
        {
            ValueFromPipeline = valueFromPipeline;
            Position = position;
            AllowNull = allowNull;
            AllowEmptyString = allowEmptyString;
        }
    }
}
