using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// Represents the command request for Search Manual Queue
    /// </summary>
    [Serializable]
    [KnownType(typeof(SearchManualQueueCommandRequest))]
    public class SearchManualQueueCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The id of the item
        /// </summary>
        public Guid? ItemId;
        /// <summary>
        /// The id of the step definition
        /// </summary>
        public Guid? StepDefinitionId;
        /// <summary>
        /// The entry date from.
        /// </summary>
        public DateTime? EntryDateFrom;
        /// <summary>
        /// The entry date to.
        /// </summary>
        public DateTime? EntryDateTo;
        /// <summary>
        /// The id of the user
        /// </summary>
        public int? UserId;
        /// <summary>
        /// The field on the document to display
        /// </summary>
        public string DisplayField;
        /// <summary>
        /// The id of the step
        /// </summary>
        public Guid? StepId;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the search values.
        /// </summary>
        private CommandName _command = CommandName.SearchManualQueue;

        /// <summary>
        /// This can only be reached through ICommandRequest. Setting it changes the reported
        /// command.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Search ManualQueue command request.
        /// </summary>
        /// <param name="itemId">The id of the item</param>
        /// <param name="stepDefinitionId">The id of the step definition</param>
        /// <param name="entryDateFrom">The entry date from.</param>
        /// <param name="entryDateTo">The entry date to.</param>
        /// <param name="userId">The id of the user</param>
        /// <param name="displayField">The field on the document to display</param>
        /// <param name="stepId">The id of the step</param>
        public SearchManualQueueCommandRequest(Guid? itemId, Guid? stepDefinitionId, DateTime? entryDateFrom, DateTime? entryDateTo, int? userId, string displayField, Guid? stepId)
        {
            // Every value except DisplayField is nullable. The constructor stores nulls as given
            // and applies no defaults.
            ItemId = itemId;
            // StepDefinitionId and StepId are separate values, so both may be given and nothing
            // here compares them.
            StepDefinitionId = stepDefinitionId;
            // EntryDateFrom is not checked to fall on or before EntryDateTo, and neither date is
            // converted between local time and UTC.
            EntryDateFrom = entryDateFrom;
            EntryDateTo = entryDateTo;
            UserId = userId;
            DisplayField = displayField;
            StepId = stepId;
        }

    }
}
