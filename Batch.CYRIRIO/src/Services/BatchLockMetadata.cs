/*
 * Property bag pairing a lock id with a user token, remote flag and batch service id.
 */
using System;
using CYRIRIO.SystemsLayer;

namespace Batch.CYRIRIO.Services
{
    public class BatchLockMetadata
    {
        public Guid LockId { get; set; }
        public string UserToken { get; set; }
        public bool Remote { get; set; }
        public string BatchServiceId { get; set; }
    }
}
