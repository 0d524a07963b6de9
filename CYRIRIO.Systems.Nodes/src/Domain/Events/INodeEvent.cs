/*
 * Declares the shape of a node event. It carries ordering and grouping metadata (index, hash,
 * time, grouping id and type), a TryApplyChanges step run against a root node plus a Guid-keyed
 * lookup of all nodes, and a string round-trip for its parameters. INodeEventGroups summarizes one
 * group by its last index and event count, and the generic form adds typed Parameters.
 */
using System;
using System.Collections.Generic;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public interface INodeEvent
    {
        long EventIndex { get; set; }
        string Hash { get; set; }
        DateTime Occurred { get; set; }
        Guid GroupingEventId { get; set; }
        string GroupEventType { get; set; }
        bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection);
        string ParametersToString();
        void LoadParametersFromString(string param);
    }

    public interface INodeEventGroups
    {
        long LastEventIndex { get; set; }
        DateTime Occurred { get; set; }
        Guid GroupingEventId { get; set; }
        string GroupEventType { get; set; }
        int EventCount { get; set; }
    }

    public interface INodeEvent<TParameterType> : INodeEvent
    {
        TParameterType Parameters { get; set; }
    }
}
