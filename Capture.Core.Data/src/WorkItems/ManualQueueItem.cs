/*
 * Serializable manual-queue entry. It links an item to its activity definition, activity, entry
 * time, optional user and identity-token allowlist. It also keeps display fields ordered by index,
 * which are flattened into one string for display.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Capture.Core.Data.WorkItems
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(ManualQueueItem))]
    public class ManualQueueItem : Contracts.WorkItems.IManualQueueItem
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public Guid ItemID { get; set; }

        [DataMember]
        public Guid ActivityDefinitionId { get; set; }

        [DataMember]
        public Guid ActivityId { get; set; }
        
        [DataMember]
        public DateTime EntryDate { get; set; }

        [DataMember]
        public int? UserID { get; set; }

        [DataMember]
        public string UserToken { get; set; }

        [DataMember]
        public List<string>IdentityTokenAllowlist { get; set; } = new List<string>();

        /// <summary>
        /// Built from DisplayFields in ascending key order. For example {1:"A", 2:"B"} gives
        /// "1:A;2:B;". Values assigned to the setter are discarded, and the property is not a
        /// DataMember.
        /// </summary>
        public string Display
        {
            get
            {
                var display = "";
                foreach (var field in DisplayFields)
                {
                    display += $"{field.Key}:{field.Value};";
                }
                return display;
            }
            set { }
        }

        /// <summary>
        /// SortedDictionary keeps the fields ordered by index. This order is the order Display
        /// emits them in.
        /// </summary>
        [DataMember]
        public SortedDictionary<int, string> DisplayFields = new SortedDictionary<int, string>();

        public ManualQueueItem(int id, Guid itemID, Guid activityDefID, Guid activityId, DateTime entryDate, int? userID, List<string> identityTokenAllowlist, string userToken = null)
        {
            ID = id;
            ItemID = itemID;
            ActivityDefinitionId = activityDefID;
            ActivityId = activityId;
            EntryDate = entryDate;
            UserID = userID;
            UserToken = userToken;
            // A null or empty list keeps the initializer's empty list, so the constructor never
            // leaves the allowlist null.
            if (identityTokenAllowlist != null && identityTokenAllowlist.Count > 0)
            {
                IdentityTokenAllowlist = identityTokenAllowlist;
            }
        }

        public void AddDisplayField(int index, object value, string type)
        {
            // A null value is stored as an empty string. Dictionary Add throws ArgumentException
            // if the index is already present.
            DisplayFields.Add(index, (value ?? "").ToString());
        }
    }
}
