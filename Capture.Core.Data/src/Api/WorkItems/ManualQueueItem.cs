namespace Capture.Core.Data.Api.WorkItems
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// API object that transfers the required object to delegates
    /// </summary>
    public class ManualQueueItem
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>
        /// The item identifier.
        /// </value>
        public Guid ItemId { get; set; }

        /// <summary>
        /// Gets or sets the activity definition identifier.
        /// </summary>
        /// <value>
        /// The activity definition identifier.
        /// </value>
        public Guid ActivityDefinitionID { get; set; }

        /// <summary>
        /// Gets or sets the entry date.
        /// </summary>
        /// <value>
        /// The entry date.
        /// </value>
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>
        /// The user identifier.
        /// </value>
        public int? UserId { get; set; }

        /// <summary>
        /// Gets or sets the user token.
        /// </summary>
        /// <value>
        /// The user token.
        /// </value>
        public string UserToken { get; set; }

        /// <summary>
        /// Gets or sets the identity token allowlist.
        /// </summary>
        /// <value>
        /// The identity token allowlist.
        /// </value>
        public List<string> IdentityTokenAllowlist { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the display.
        /// </summary>
        /// <value>
        /// The display.
        /// </value>
        public string Display
        {
            // Rebuilt on every read from DisplayFields, which a SortedDictionary keeps in
            // ascending key order. For keys 1 "A" and 3 "B" the result is "1:A;3:B;". With no
            // fields the result is an empty string.
            get
            {
                string onlyDisplayable = string.Empty;
                foreach (KeyValuePair<int, string> keyValuePair in this.DisplayFields)
                {
                    onlyDisplayable += keyValuePair.Key + ":" + keyValuePair.Value + ";";
                }

                return onlyDisplayable;
            }

            // Assigned values are discarded, so Display always reflects DisplayFields.
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the display fields.
        /// </summary>
        /// <value>
        /// The display fields.
        /// </value>
        public SortedDictionary<int, string> DisplayFields = new SortedDictionary<int, string>();

        /// <summary>
        /// Entries are appended to the collections created by the field initializers. The new
        /// object therefore holds its own list and dictionary rather than the source's.
        /// </summary>
        internal ManualQueueItem(Capture.Core.Data.WorkItems.ManualQueueItem manualQueueItem)
        {
            this.Id = manualQueueItem.ID;
            this.ItemId = manualQueueItem.ItemID;
            this.ActivityDefinitionID = manualQueueItem.ActivityDefinitionId;
            this.EntryDate = manualQueueItem.EntryDate;
            this.UserId = manualQueueItem.UserID;
            this.UserToken = manualQueueItem.UserToken;
            // Add throws ArgumentException on a repeated key. A null source collection makes
            // foreach throw.
            foreach (KeyValuePair<int, string> item in manualQueueItem.DisplayFields)
            {
                this.DisplayFields.Add(item.Key, item.Value);
            }

            // Tokens are copied in source order, and duplicates are kept.
            foreach (string token in manualQueueItem.IdentityTokenAllowlist)
            {
                this.IdentityTokenAllowlist.Add(token);
            }
        }

        /// <summary>
        /// Performs an implicit conversion from Core.Data.ManualQueueItem to ManualQueueItem.
        /// </summary>
        /// <param name="manualQueueItem">The manual queue item.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator ManualQueueItem(Capture.Core.Data.WorkItems.ManualQueueItem manualQueueItem) => new ManualQueueItem(manualQueueItem);
    }
}
