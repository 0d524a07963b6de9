/*
 * Serializable set of manual-queue changes: new items, a highest ID and a list of item IDs.
 * IsReference keeps shared object references intact across serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Capture.Core.Data.WorkItems
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(ManualQueueDelta))]
    public class ManualQueueDelta : Contracts.WorkItems.IManualQueueDelta
    {
        [DataMember]
        public List<Contracts.WorkItems.IManualQueueItem> NewItems { get; set; }

        [DataMember]
        public int HighestID { get; set; }

        [DataMember]
        public List<int> ItemIDs { get; set; }
    }
}
