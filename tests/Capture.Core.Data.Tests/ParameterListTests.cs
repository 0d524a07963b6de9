/*
 * Tests the text form of ParameterList. ToString turns typed parameters into text, and assigning a
 * string parses the text back. Both directions must give the same values and the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.Api.Configuration;
using Xunit;

namespace Capture.Core.Data.Tests
{
    public class ParameterListTests
    {
        [Fact]
        public void ParametersBecomeThePowerShellTextThatTheActivityProcessSearchMatches()
        {
            var parameters = new ParameterList();
            parameters.StringParameters.Add(new StringParameterValue { Name = "activityProcessName", Value = "Entry Process" });
            // The value contains an apostrophe and a semicolon, so the round trip shows that
            // quoting and separators survive and the value comes back exactly.
            parameters.StringParameters.Add(new StringParameterValue { Name = "owner", Value = "O'Brien; Sons" });
            parameters.IntegerParameters.Add(new IntegerParameterValue { Name = "days", Value = 30 });
            parameters.BooleanParameters.Add(new BooleanParameterValue { Name = "purge", Value = true });
            parameters.StringArrayParameters.Add(new StringParameterValueArray
            {
                Name = "folders",
                Value = new List<StringParameterValue> { new StringParameterValue { Value = "in" }, new StringParameterValue { Value = "out" } }
            });

            string text = parameters.ToString();
            // ActivityProcessLogic looks for jobs of a process with LIKE '%$activityProcessName=''<name>''%'
            Assert.Contains("$activityProcessName='Entry Process'", text);

            // The implicit conversion from string parses the text back into typed lists. The
            // string parameters come back in the order they were added.
            ParameterList back = text;
            Assert.Equal(new[] { "Entry Process", "O'Brien; Sons" }, back.StringParameters.Select(p => p.Value).ToArray());
            Assert.Equal(30, back.IntegerParameters.Single(p => p.Name == "days").Value);
            Assert.True(back.BooleanParameters.Single(p => p.Name == "purge").Value);
            Assert.Equal(new[] { "in", "out" }, back.StringArrayParameters.Single().Value.Select(v => v.Value).ToArray());
            // Serialising the parsed list again gives identical text, so the format stays stable
            // across round trips.
            Assert.Equal(text, back.ToString());
        }

        [Fact]
        public void EmptyTextIsAnEmptyListAndOtherTextIsRefused()
        {
            ParameterList empty = "";
            Assert.Equal("", empty.ToString());
            // Text that is not in the $name=value form is refused with FormatException. Empty
            // text, by contrast, becomes an empty list.
            Assert.Throws<FormatException>(() => { ParameterList bad = "days=30"; });
        }
    }
}
