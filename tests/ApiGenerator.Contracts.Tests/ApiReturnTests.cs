/*
 * Checks the result wrapper of the generated APIs: warning, error and verbose records gathered on
 * one ApiReturn carry over in order to another, and optional parameters give their default when no
 * value was set.
 */
using System;
using System.Linq;
using ApiGenerator.Contracts.Objects;
using Xunit;

namespace ApiGenerator.Contracts.Tests
{
    public class ApiReturnTests
    {
        [Fact]
        public void RecordsAreCollectedAndAppendedAsCallersReadThem()
        {
            var inner = new ApiReturn<int>(5);
            inner.AddWarning("slow");
            // An error record holds an Exception built from the message, with the passed exception
            // as its inner one, as the assertions on the outer result read back.
            inner.AddError("bad id", new InvalidOperationException("missing"));
            Assert.True(inner.HasErrors());
            Assert.True(GenerateApiHelper.HasErrors(inner));
            Assert.True(inner.HasWarning());
            Assert.False(inner.HasDebug());

            var outer = new ApiReturn();
            outer.AddVerbose("start");
            Assert.False(outer.HasErrors());
            // Appending puts the inner records after the ones already held, so the order becomes
            // Verbose, Warning, Error.
            outer.AppendOutputRecords(inner.OutputRecords);
            Assert.True(outer.HasErrors());
            var error = (Exception)outer.OutputRecords.Single(r => r.Type == OutputRecordType.Error).Payload;
            Assert.Equal("bad id", error.Message);
            Assert.Equal("missing", error.InnerException.Message);
            Assert.Equal(new[] { OutputRecordType.Verbose, OutputRecordType.Warning, OutputRecordType.Error },
                outer.OutputRecords.Select(r => r.Type).ToArray());
        }

        [Fact]
        public void OptionalParameterFallsBackToItsDefault()
        {
            ApiParameter<string> given = "name";
            Assert.Equal("name", given.GetApiParameterValue("other"));
            // None() falls back to the given default, as a null parameter does on the next line.
            Assert.Equal("other", ApiParameter<string>.None().GetApiParameterValue("other"));
            Assert.Equal(7, GenerateApiHelper.GetApiParameterValue((ApiParameter<int>)null, 7));
            // A parameter built with no value, read with no default, yields null.
            Assert.Null(new ApiParameter<Guid?>().GetApiParameterValue());
        }
    }
}
