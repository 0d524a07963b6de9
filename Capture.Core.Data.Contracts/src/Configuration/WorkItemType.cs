/*
 * Enumerates work item kinds as byte values serialized by name through DataContract.
 */
using System.Runtime.Serialization;

namespace Capture.Core.Data.Contracts.Configuration
{
    [DataContract(IsReference = false)]
    public enum WorkItemType : byte
    {
        [EnumMember]
        Batch = 0,
        [EnumMember]
        Document = 1,
        [EnumMember]
        Page = 2,
        [EnumMember]
        DisplayFrame = 3,
        [EnumMember]
        Job = 100,
        /// <summary>
        /// This alias shares value 100 with Job and has no EnumMember, so it serializes as Job and
        /// compares equal to it.
        /// </summary>
        ScheduledJob = Job,
        [EnumMember]
        None = 255
    }
}
