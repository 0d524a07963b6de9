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
            Ok((ApiReturn)result);
            return result.Payload;
        }

        public static void Ok(ApiReturn result)
        {
            Assert.False(result.HasError(), string.Join("; ", result.OutputRecords.Select(r => r.Payload)));
        }

        /// <summary>The text of the errors of a call that must have failed.</summary>
        public static string Errors(ApiReturn result)
        {
            Assert.True(result.HasError());
            return string.Join("; ", result.OutputRecords.Select(r => r.Payload));
        }
    }
}
