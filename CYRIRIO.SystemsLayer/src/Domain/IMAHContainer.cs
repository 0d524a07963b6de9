/*
 * Exposes the node and binary systems of one opened container, disposed when done.
 */
using System;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain.Services;

namespace CYRIRIO.SystemsLayer.Domain
{
    public interface IMAHContainer : IDisposable
    {
        INodeSystem NodeSystem { get; }
        IBinarySystem BinarySystem { get; }
    }
}
