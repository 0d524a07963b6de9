/*
 * Turns a parameter list into a semicolon-separated string of PowerShell assignments and parses
 * such strings back. Writing groups the assignments by kind: strings, then integers, booleans and
 * string arrays. A round trip therefore keeps each parameter but not the order across kinds.
 * Parsing splits on separators outside single quotes and picks each value's kind from its shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Capture.Core.Data.Api.Configuration;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// Converts a parameter list to and from the PowerShell text that scheduled jobs store:
    /// <c>$name='text';$count=1;$enabled=$true;$names=@('a','b')</c>.
    /// </summary>
    public static class ParameterListLogic
    {
        public static string GetPowershellStringFromParameters(ParameterList parameters)
        {
            var assignments = new List<string>();
            assignments.AddRange(parameters.StringParameters.Select(p => $"${p.Name}={Quote(p.Value)}"));
            assignments.AddRange(parameters.IntegerParameters.Select(p => $"${p.Name}={p.Value}"));
            assignments.AddRange(parameters.BooleanParameters.Select(p => $"${p.Name}=" + (p.Value ? "$true" : "$false")));
            assignments.AddRange(parameters.StringArrayParameters.Select(p =>
                $"${p.Name}=@(" + string.Join(",", (p.Value ?? new List<StringParameterValue>()).Select(v => Quote(v.Value))) + ")"));
            return string.Join(";", assignments);
        }

        public static ParameterList GetParametersFromPowershellString(string parameters)
        {
            var list = new ParameterList();
            // A null string gives an empty list, and Split drops empty parts, such as the one
            // after a trailing semicolon.
            foreach (var assignment in Split(parameters ?? string.Empty, ';'))
            {
                var equals = assignment.IndexOf('=');
                if (!assignment.StartsWith("$") || equals < 0)
                    throw new FormatException($"Not a PowerShell assignment: {assignment}");

                // The name lies between the dollar sign and the first equals sign: "$count = 1"
                // gives "count".
                var name = assignment.Substring(1, equals - 1).Trim();
                var value = assignment.Substring(equals + 1).Trim();
                // Example: "@('a','b')" gives the inner text "'a','b'" and the values a and b,
                // while "@()" gives an empty list. A value matching no other shape must be an
                // integer, or int.Parse throws.
                if (value.StartsWith("@(") && value.EndsWith(")"))
                {
                    list.StringArrayParameters.Add(new StringParameterValueArray
                    {
                        Name = name,
                        Value = Split(value.Substring(2, value.Length - 3), ',')
                            .Select(v => new StringParameterValue { Name = name, Value = Unquote(v) }).ToList()
                    });
                }
                else if (value.StartsWith("'"))
                    list.StringParameters.Add(new StringParameterValue { Name = name, Value = Unquote(value) });
                else if (value.Equals("$true", StringComparison.OrdinalIgnoreCase) || value.Equals("$false", StringComparison.OrdinalIgnoreCase))
                    list.BooleanParameters.Add(new BooleanParameterValue { Name = name, Value = value.Equals("$true", StringComparison.OrdinalIgnoreCase) });
                else
                    list.IntegerParameters.Add(new IntegerParameterValue { Name = name, Value = int.Parse(value) });
            }

            return list;
        }

        private static string Quote(string value)
        {
            // Embedded quotes are doubled, so it's becomes 'it''s', and null is written as ''.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        private static string Unquote(string value)
        {
            value = value.Trim();
            // Drops the first and last characters as the surrounding quotes and undoes the
            // doubling.
            return value.Substring(1, value.Length - 2).Replace("''", "'");
        }

        /// <summary>Splits at the separator where it stands outside single quotes.</summary>
        private static IEnumerable<string> Split(string text, char separator)
        {
            var part = new StringBuilder();
            var quoted = false;
            foreach (var c in text)
            {
                // A doubled quote toggles twice, so escaped quotes keep the text quoted. In
                // "$a='x;y';$b=1" only the second semicolon splits.
                if (c == '\'') quoted = !quoted;
                if (c == separator && !quoted)
                {
                    // Parts are trimmed, and empty ones are dropped.
                    if (part.ToString().Trim().Length > 0) yield return part.ToString().Trim();
                    part.Clear();
                }
                else part.Append(c);
            }

            // The last part has no separator after it, so it is yielded after the loop.
            if (part.ToString().Trim().Length > 0) yield return part.ToString().Trim();
        }
    }
}
