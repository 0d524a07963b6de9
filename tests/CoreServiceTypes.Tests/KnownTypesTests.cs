/*
 * Checks that the core service types' known-type list includes the three result types but not the
 * open generic DataOperationResult<>. It also checks that the overload taking a type returns the
 * same list as the parameterless one.
 */
using CoreServiceTypes.Common;
using Xunit;

namespace CoreServiceTypes.Tests
{
    public class KnownTypesTests
    {
        [Fact]
        public void KnownTypesListTheResultTypes()
        {
            var known = CoreServiceTypesKnownTypes.GetKnownTypes(typeof(OperationResult));
            Assert.Contains(typeof(OperationResult), known);
            Assert.Contains(typeof(OperationResultSet), known);
            Assert.Contains(typeof(OperationResultMessage), known);
            Assert.DoesNotContain(typeof(DataOperationResult<>), known);
            Assert.Equal(known, CoreServiceTypesKnownTypes.GetKnownTypes());
        }
    }
}
