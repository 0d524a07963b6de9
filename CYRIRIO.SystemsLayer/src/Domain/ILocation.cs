/*
 * Identifies a storage location by a GUID and a type string.
 */
using System;

namespace CYRIRIO.SystemsLayer.Domain
{
    public interface ILocation
    {
        Guid LocationId { get; }
        string LocationType { get; }
    }
}
