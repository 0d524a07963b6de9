using System.Linq;
using ApiGenerator.Contracts.Objects;
using Xunit;

namespace Capture.Core.Data.Tests
{
    internal static class ApiAssert
    {
        /// <summary>The payload of a call that must have succeeded.</summary>
        public static T Ok<T>(ApiReturn<T> result)
        {
            // Fails on errors before the payload is read.
            Ok((ApiReturn)result);
            return result.Payload;
        }

        public static void Ok(ApiReturn result)
        {
            // The failure message lists every output record, joined by "; ".
            if (result.HasError()) Assert.Fail(Text(result));
        }

        /// <summary>The text of the errors of a call that must have failed.</summary>
        public static string Errors(ApiReturn result)
        {
            Assert.True(result.HasError());
            return Text(result);
        }

        private static string Text(ApiReturn result)
        {
            // A result without output records gives an empty text.
            return string.Join("; ", (result.OutputRecords ?? Enumerable.Empty<ApiReturnOutputRecord>()).Select(r => r.Payload));
        }
    }
}
