/*
 * Carries the two totals, all items and error items, that the work queue searches return alongside
 * a page of rows.
 */
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.WorkItems
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(WorkItemCount))]
    public class WorkItemCount
    {
        public int ItemCount;
        public int ErrorItemCount;
    }
}
