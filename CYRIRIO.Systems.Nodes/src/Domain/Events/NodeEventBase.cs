/*
 * Defines the shared shape of a node event: metadata for storage and grouping, a string form of
 * its parameters, and TryApplyChanges. TryApplyChanges changes a tree and its id lookup and
 * reports whether the event applied. The generic subclass builds the string form by
 * JSON-serializing the typed Parameters object. On an event rebuilt from text,
 * LoadParametersFromString must run before TryApplyChanges, because the apply logic reads
 * Parameters.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;
using CYRIRIO.Common.Contracts;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public abstract class NodeEventBase
        : INodeEvent
    {
        public abstract void LoadParametersFromString(string param);

        public abstract string ParametersToString();

        public abstract bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection);

        public long EventIndex { get; set; }

        /// <summary>
        /// Defaults to the UTC time at which the object is constructed.
        /// </summary>
        public DateTime Occurred { get; set; } = DateTime.UtcNow;

        public Guid GroupingEventId { get; set; }

        public string GroupEventType { get; set; }

        public string Hash { get; set; }

        protected NodeEventBase() : base() { }

        public override string ToString()
        {
            // Example: index 5 with hash abc prints "5 - abc - " followed by the round-trip ("o")
            // date and then the group type.
            return $"{EventIndex} - {Hash} - {Occurred.ToString("o")} - {GroupEventType}";
        }
    }

    [DebuggerDisplay("Occurred {Occurred}, Hash {Hash}")]
    public abstract class NodeEventBase<TParameterType>
        : NodeEventBase, INodeEvent<TParameterType>
    {
        /// <summary>
        /// A static field on a generic class exists once per closed type, so each parameter type
        /// has its own settings object. When writing, null values and default values are left out.
        /// </summary>
        public static JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = ShouldSerializeContractResolver.Instance,
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            DateParseHandling = DateParseHandling.DateTime,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
        };

        public abstract TParameterType Parameters { get; set; }

        public override void LoadParametersFromString(string param)
        {
            Parameters = JsonConvert.DeserializeObject<TParameterType>(param, SerializerSettings);
        }

        public override string ParametersToString()
        {
            return JsonConvert.SerializeObject(Parameters, SerializerSettings);
        }

    }
}
