/*
 * Contract for one event storage backend bound to a single EventCollection and its Settings. It
 * writes EventRecord objects and offers two query styles: a synchronous read over
 * QueryColumnFilters with Sort, skip and take, and Task-based EventsQuery operations for reading,
 * querying, deleting and setting TTL. The delete and TTL calls return an int. Providers are
 * disposable.
 */
using EVVIVO.Events.Contracts.Domain;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Domain.Query;
using EVVIVO.Events.Contracts.Objects;
using EVVIVO.Events.Contracts.Standard.Objects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVVIVO.Events.Contracts
{
    public interface IEventProvider : IDisposable
    {
        string Identifier { get; }
        EventProviderSettings Settings { get; }
        EventCollection EventCollection { get; }

        void WriteEvent(EventRecord eventRecord);

        /// <summary>
        /// Defaults skip nothing, take up to Int32.MaxValue rows, and leave the filter and sort
        /// null.
        /// </summary>
        QueryResult ReadEvents(QueryColumnFilters filter = null, Sort sort = null, int skip = 0, int take = Int32.MaxValue);
        Task<EventsQueryResult> ReadEvents(EventsQuery eventsQuery);

        Task<int> DeleteEvents(EventsQuery eventsQuery);
        Task<IEnumerable<EventRecord>> QueryEvents(EventsQuery eventsQuery);
        Task<int> SetEventsTTL(EventsQuery eventsQuery, TimeSpan timeSpan);
    }
}
