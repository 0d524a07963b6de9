/*
 * Request for the SetBatch command carrying a batch id, a user token and optional status, step,
 * due date and hold details. Every field except BatchId and UserToken is nullable.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.WorkItems;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetBatchCommandRequest))]
    public class SetBatchCommandRequest : ICommandRequest
    {
        public SetBatchCommandRequest(Guid batchId, ItemStatus? status, Guid? stepId, DateTime? dueDate, string userToken, Guid? holdId = null, HoldStatus? holdStatus = null, DateTime? scheduledHoldVerification = null)
        {
            BatchId = batchId;
            Status = status;
            StepId = stepId;
            DueDate = dueDate;
            UserToken = userToken;
            // If only the first five arguments are given, HoldId, HoldStatus and
            // ScheduledHoldVerification stay null through the parameter defaults.
            HoldId = holdId;
            HoldStatus = holdStatus;
            ScheduledHoldVerification = scheduledHoldVerification;
        }

        public Guid BatchId;
        /// <summary>
        /// Nullable, so null can be told apart from every ItemStatus value.
        /// </summary>
        public ItemStatus? Status;
        public Guid? StepId;
        public DateTime? DueDate;
        public string UserToken;
        public Guid? HoldId;
        public HoldStatus? HoldStatus;
        public DateTime? ScheduledHoldVerification;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetBatch;
    }
}
