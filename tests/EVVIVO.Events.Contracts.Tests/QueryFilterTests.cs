/*
 * Checks the in-memory matching of event query filters: single int, string, DateTime and bool
 * filters, their combination inside a QueryColumnFilter and across a QueryColumnFilters by And or
 * Or, the validation of a column filter, and the scope trie. Each test builds the filters and
 * calls MatchesFilter, IsValid or Matches directly.
 */
using System;
using System.Collections.Generic;
using EVVIVO.Events.Contracts.Domain;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Domain.Query;
using Xunit;

namespace EVVIVO.Events.Contracts.Tests
{
    public class QueryFilterTests
    {
        [Fact]
        public void ColumnFiltersCombineWithAndOr()
        {
            // With And both bounds must hold, so the range (10, 20] takes 20 but not 10; a string
            // holding a number is not matched by int filters.
            var range = new QueryColumnFilter { CombineOperator = BinaryOperator.And };
            range.IntFilters.Add(new QueryFilterInt { FilterOperator = FilterOperator.GreaterThan, Value = 10 });
            range.IntFilters.Add(new QueryFilterInt { FilterOperator = FilterOperator.LessThanOrEqualTo, Value = 20 });
            Assert.True(range.MatchesFilter(20));
            Assert.False(range.MatchesFilter(10));
            Assert.False(range.MatchesFilter("15"));

            // The two string filters here act as Or, and matching ignores case: "batch" starts
            // "Batch-1" and "WORK" is found in "my workitem".
            var either = new QueryColumnFilter();
            either.StringFilters.Add(new QueryFilterString { FilterOperator = FilterOperator.StartsWith, Value = "batch" });
            either.StringFilters.Add(new QueryFilterString { FilterOperator = FilterOperator.Contains, Value = "WORK" });
            Assert.True(either.MatchesFilter("batch-1"));
            Assert.True(either.MatchesFilter("my workitem"));
            Assert.True(either.MatchesFilter("Batch-1"));

            // With Or, "batch-2" passes through the string filter and 12 through the range; with
            // And, 12 fails because a number never matches the string filters.
            var filters = new QueryColumnFilters { CombineOperator = BinaryOperator.Or };
            filters.Filters.Add(range);
            filters.Filters.Add(either);
            Assert.True(filters.MatchesFilter("batch-2"));
            Assert.True(filters.MatchesFilter(12));
            filters.CombineOperator = BinaryOperator.And;
            Assert.False(filters.MatchesFilter(12));
        }

        [Fact]
        public void DateTimeFilterComparesAgainstTheValue()
        {
            // GreaterThan is strict: a minute after noon matches, noon itself does not, and the
            // same time given as a string does not match at all.
            var noon = new DateTime(2020, 1, 1, 12, 0, 0);
            var after = new QueryFilterDateTime { FilterOperator = FilterOperator.GreaterThan, Value = noon };
            Assert.True(after.MatchesFilter(noon.AddMinutes(1)));
            Assert.False(after.MatchesFilter(noon));
            Assert.False(after.MatchesFilter(noon.ToString()));
        }

        [Fact]
        public void ValidationNeedsAFilterAndRejectsOtherTypes()
        {
            // An empty column filter is invalid and one bool filter makes it valid; passing a
            // QueryColumnFilters throws an exception of exactly type Exception instead of
            // returning false.
            var validation = new QueryColumnFilterValidation();
            var column = new QueryColumnFilter();
            Assert.False(validation.IsValid(column));
            column.BoolFilters.Add(new QueryFilterBool { FilterOperator = FilterOperator.EqualTo, Value = true });
            Assert.True(validation.IsValid(column));
            Assert.Throws<Exception>(() => validation.IsValid(new QueryColumnFilters()));
        }

        [Fact]
        public void ScopeFilterTrieAllowsListedScopesAndTheirChildren()
        {
            // A scope matches when it equals a listed path or extends it; a shorter prefix such as
            // "batch" alone fails, as does another branch, and an empty trie matches nothing.
            var trie = new ScopeFilterTrie(new List<List<string>>
            {
                new List<string> { "batch", "workitem" },
                new List<string> { "job" }
            });
            Assert.True(trie.Matches(new List<string> { "batch", "workitem" }));
            Assert.True(trie.Matches(new List<string> { "batch", "workitem", "commit" }));
            Assert.True(trie.Matches(new List<string> { "job", "anything" }));
            Assert.False(trie.Matches(new List<string> { "batch" }));
            Assert.False(trie.Matches(new List<string> { "batch", "hold" }));
            Assert.False(trie.Matches(new List<string> { "other" }));
            Assert.False(new ScopeFilterTrie(new List<List<string>>()).Matches(new List<string> { "job" }));
        }
    }
}
