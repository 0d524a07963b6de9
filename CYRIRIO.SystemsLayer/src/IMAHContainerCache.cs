/*
 * Describes a cache of containers at one location, keyed by identifier together with system type.
 * Containers are added from a stream with their hash and handed back as opened containers, raw
 * streams, lengths or hashes. Each can be removed or shielded from purging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CYRIRIO.SystemsLayer.Domain;

namespace CYRIRIO.SystemsLayer
{
    public interface IMAHContainerCache : ILocation, IDisposable
    {
        bool AddContainerByStream(Guid identifier, string systemType, Stream s, string newFileHash);
        bool ContainsContainer(Guid identifier, string systemType);
        IMAHContainer GetContainer(Guid identifier, string systemType, bool readOnly);
        Stream GetContainerStream(Guid identifier, string systemType);
        long GetContainerLength(Guid identifier, string systemType);
        string GetContainerHash(Guid identifier, string systemType, bool getCached = false);
        bool RemoveContainer(Guid identifier, string systemType);

        DateTime? GetContainerLastAccessTime(Guid identifier,
            string systemType);

        /// <summary>
        /// Unlike the other members, systemType comes last here, after noPurge.
        /// </summary>
        void SetPurgePreventionForContainer(Guid identifier, bool noPurge, string systemType);
        IList<string> GetAllContainerIds();
    }
}
