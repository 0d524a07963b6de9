/*
 * Event data passed from writers to providers, with typed property bags. Each new record gets a
 * fresh EventId, the current UTC time in Unix milliseconds and the host name. It then links to the
 * record most recently made current in the same async flow, copying that record's work-item,
 * process, step, work type and user token. The constructor makes the new record current for
 * records built after it, and GetStopEvent restores the record that was current before, so start
 * and stop calls must pair up in nested order.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;

namespace EVVIVO.Events.Contracts.Standard.Objects
{
    public class EventRecord
    {
        public Guid EventId;
        public Guid? ParentEventId;

        public Guid? WorkItemId;
        public Guid? WorkItemRootId;
        public Guid? ProcessId;
        public int? ProcessVersion;
        public Guid? StepId;
        public string WorkType;

        public long? TTL;

        /// <summary>
        /// Starts empty; GetStopEvent gives the stop event this same list reference, so later
        /// changes show on both.
        /// </summary>
        public List<string> Scopes = new List<string>();
        public EventRecordType IndexedEventType;
        public EventRecordStatus IndexedEventStatus;

        /// <summary>
        /// Unix epoch milliseconds in UTC, stamped at construction.
        /// </summary>
        public long OccurredTime;
        public string AppsUserToken;
        public string MachineId;

        /// <summary>
        /// Set by GetStopEvent to the stop time minus the start time.
        /// </summary>
        public long? DurationMs;

        /// <summary>
        /// Each bag stays null until its Set method first runs, so readers must allow null
        /// dictionaries.
        /// </summary>
        public Dictionary<string, string> StringProperties;
        public Dictionary<string, long> LongProperties;
        public Dictionary<string, double> DoubleProperties;
        public Dictionary<string, bool> BoolProperties;

        public EventRecord()
        {
            EventId = Guid.NewGuid();
            OccurredTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            MachineId = hostName;

            IndexedEventType = EventRecordType.Standalone;
            IndexedEventStatus = EventRecordStatus.Event;

            // Add current running work item info if available
            var parentEvent = Parent.Value;
            // Saved so GetStopEvent can restore it later.
            previousParent = parentEvent;
            if (parentEvent != null)
            {
                // ProcessVersion and WorkItemRootId are not inherited from the parent.
                ParentEventId = parentEvent.EventId;
                WorkItemId = parentEvent.WorkItemId;
                ProcessId = parentEvent.ProcessId;
                StepId = parentEvent.StepId;
                WorkType = parentEvent.WorkType;
                AppsUserToken = parentEvent.AppsUserToken;
            }

            // Every record becomes current, including standalone ones, so later records in this
            // flow link to it even when no stop event follows.
            Parent.Value = this;
        }

        // To be used as an "End" event for a Start event, with identical
        // Scopes, EventId, WorkItemId, AppsUserToken, and StepId values to the original "Start" event.
        // Always generates an event of type EventRecordType.Stop
        public EventRecord GetStopEvent()
        {
            // Building the stop event runs the constructor first, which links it to the current
            // parent and makes it current; the initializer then overwrites EventId and the copied
            // ids with this record's values.
            var stopEvent = new EventRecord
            {
                IndexedEventType = EventRecordType.Stop,
                Scopes = Scopes,
                AppsUserToken = AppsUserToken,
                EventId = EventId,
                WorkItemId = WorkItemId,
                ProcessId = ProcessId,
                ProcessVersion = ProcessVersion,
                ParentEventId = ParentEventId,
                StepId = StepId,
                WorkType = WorkType,
                WorkItemRootId = WorkItemRootId,
            };

            // The stop event's OccurredTime was stamped by its own constructor, so a start at 1000
            // and a stop at 1250 give DurationMs 250.
            stopEvent.DurationMs = stopEvent.OccurredTime - OccurredTime;

            // The start event's scope has ended; return to the parent that was current before it
            Parent.Value = previousParent;

            return stopEvent;
        }

        /// <summary>
        /// Creates the dictionary on first use and overwrites any existing key; the three setters
        /// below work the same way.
        /// </summary>
        public void SetStringProperty(string key, string value)
        {
            if (StringProperties == null) StringProperties = new Dictionary<string, string>();

            StringProperties[key] = value;
        }
        public void SetLongProperty(string key, long value)
        {
            if (LongProperties == null) LongProperties = new Dictionary<string, long>();

            LongProperties[key] = value;
        }
        public void SetDoubleProperty(string key, double value)
        {
            if (DoubleProperties == null) DoubleProperties = new Dictionary<string, double>();

            DoubleProperties[key] = value;
        }
        public void SetBoolProperty(string key, bool value)
        {
            if (BoolProperties == null) BoolProperties = new Dictionary<string, bool>();

            BoolProperties[key] = value;
        }

        /// <summary>
        /// Read once when the type initializes, then copied into every record's MachineId.
        /// </summary>
        private static string hostName = IPGlobalProperties.GetIPGlobalProperties().HostName;
        /// <summary>
        /// A single static slot shared by all records, holding its own value in each async flow.
        /// </summary>
        private static readonly AsyncLocal<EventRecord> Parent = new AsyncLocal<EventRecord>();
        /// <summary>
        /// The record that was current when this one was built; null if there was none.
        /// </summary>
        private EventRecord previousParent;
    }

    /// <summary>
    /// Stored in IndexedEventStatus; every new record starts at Event.
    /// </summary>
    public enum EventRecordStatus
    {
        Event = 0,
        Verbose = 1,
        Warning = 2,
        Error = 3
    }

    /// <summary>
    /// Stored in IndexedEventType; new records start as Standalone, and GetStopEvent always
    /// produces Stop.
    /// </summary>
    public enum EventRecordType
    {
        Standalone = 0,
        Start = 1,
        Stop = 2
    }
}
