/*
 * Holds configuration values in four typed lists of name and value entries: boolean, integer,
 * string and string array. Each Set method updates the first entry with a given name or appends a
 * new one. Contains and Get look entries up by exact, case-sensitive name. DeepCopy and
 * OverrideParameters both write through the Set methods, so every write follows the same upsert
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVVIVO.FileProcessing.Common.Configuration.Values
{
    [Serializable]
    public class ParameterList : IDeepCloneable<ParameterList>
    {
        /// <summary>
        /// Every list starts empty rather than null, so lookups and merges work on a fresh
        /// instance.
        /// </summary>
        public ParameterList()
        {
            BooleanParameters = new List<BooleanParameterValue>();
            IntegerParameters = new List<IntegerParameterValue>();
            StringParameters = new List<StringParameterValue>();
            StringArrayParameters = new List<StringParameterValueArray>();
        }

        public List<BooleanParameterValue> BooleanParameters { get; set; }
        public List<IntegerParameterValue> IntegerParameters { get; set; }
        public List<StringParameterValue> StringParameters { get; set; }
        public List<StringParameterValueArray> StringArrayParameters { get; set; }

        public bool ContainsStringParameterValue(string parameterKey)
        {
            return StringParameters.Any(p => p.Name == parameterKey);
        }

        public string GetStringParameterValue(string parameterKey)
        {
            // First throws InvalidOperationException when no entry has this name, so call
            // ContainsStringParameterValue first when the key may be absent; the integer and
            // boolean getters behave the same way.
            return StringParameters.First(p => p.Name == parameterKey).Value;
        }

        public void SetStringParameter(string parameterKey, string parameterValue)
        {
            // If an entry with this name exists, its value is replaced in place; otherwise a new
            // entry is appended, so repeated calls with one key never create duplicates.
            var param = StringParameters.FirstOrDefault(p => p.Name == parameterKey);
            if (param == null)
            {
                param = new StringParameterValue {Name = parameterKey};
                StringParameters.Add(param);
            }

            param.Value = parameterValue;
        }

        public ParameterList DeepCopy()
        {
            var list = new ParameterList();
            // Copying through the Set methods merges entries that share a name: a source holding
            // two string entries named A, with values "x" then "y", gives a copy with one entry A
            // set to "y".
            foreach (var boolParam in BooleanParameters)            
                list.SetBooleanParameter(boolParam.Name, boolParam.Value);

            foreach (var strParam in StringParameters)            
                list.SetStringParameter(strParam.Name, strParam.Value);

            foreach (var intParam in IntegerParameters)            
                list.SetIntegerParameter(intParam.Name, intParam.Value);

            foreach (var strArray in StringArrayParameters)
            {
                // The elements go into a new array, so the copy and the source do not share the
                // array itself, though the strings are the same references. A null Value throws
                // NullReferenceException here.
                var array = new string[strArray.Value.Length];
                Array.Copy(strArray.Value, array, array.Length);
                list.SetArrayParameter(strArray.Name, array);
            }

            return list;
        }

        /// <summary>
        /// Values in srcParameters win. For example, this list {A=1, B=2} merged with a source
        /// {B=5, C=7} gives {A=1, B=5, C=7}, and names found only here keep their values.
        /// </summary>
        public void OverrideParameters(ParameterList srcParameters)
        {
            foreach (var boolParam in srcParameters.BooleanParameters)
            {
                SetBooleanParameter(boolParam.Name, boolParam.Value);
            }

            foreach (var strParam in srcParameters.StringParameters)
            {
                SetStringParameter(strParam.Name, strParam.Value);
            }

            foreach (var intParam in srcParameters.IntegerParameters)
            {
                SetIntegerParameter(intParam.Name, intParam.Value);
            }

            foreach (var strArray in srcParameters.StringArrayParameters)
            {
                var array = new string[strArray.Value.Length];
                Array.Copy(strArray.Value, array, array.Length);
                SetArrayParameter(strArray.Name, array);
            }
        }

        public bool ContainsIntegerParameterValue(string parameterKey)
        {
            return IntegerParameters.Any(p => p.Name == parameterKey);
        }

        public int GetIntegerParameterValue(string parameterKey)
        {
            return IntegerParameters.First(p => p.Name == parameterKey).Value;
        }

        public void SetIntegerParameter(string parameterKey, int parameterValue)
        {
            var param = IntegerParameters.FirstOrDefault(p => p.Name == parameterKey);
            if (param == null)
            {
                param = new IntegerParameterValue {Name = parameterKey};
                IntegerParameters.Add(param);
            }

            param.Value = parameterValue;
        }

        public bool ContainsArrayParameterValue(string parameterKey)
        {
            return StringArrayParameters.Any(p => p.Name == parameterKey);
        }

        public void SetArrayParameter(string parameterKey, string[] value)
        {
            var param = StringArrayParameters.FirstOrDefault(p => p.Name == parameterKey);
            if (param == null)
            {
                param = new StringParameterValueArray { Name = parameterKey };
                StringArrayParameters.Add(param);
            }

            // The caller's array is stored as given, without copying.
            param.Value = value;
        }

        public bool ContainsBooleanParameterValue(string parameterKey)
        {
            return BooleanParameters.Any(p => p.Name == parameterKey);
        }

        public bool GetBooleanParameterValue(string parameterKey)
        {
            return BooleanParameters.First(p => p.Name == parameterKey).Value;
        }

        public void SetBooleanParameter(string parameterKey, bool parameterValue)
        {
            var param = BooleanParameters.FirstOrDefault(p => p.Name == parameterKey);
            if (param == null)
            {
                param = new BooleanParameterValue { Name = parameterKey };
                BooleanParameters.Add(param);
            }

            param.Value = parameterValue;
        }
    }
}
