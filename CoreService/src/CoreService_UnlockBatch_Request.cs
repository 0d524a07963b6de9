/*
 * Request for the UnlockBatch command carrying the batch id, the user token and two independent
 * flags, UnlockWorker and UnlockUser. Both flags false is accepted like any other combination.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(UnlockBatchCommandRequest))]
    public class UnlockBatchCommandRequest : ICommandRequest
    {
        public UnlockBatchCommandRequest(Guid batchId, bool unlockWorker, bool unlockUser, string userToken)
        {
            BatchId = batchId;
            UnlockWorker = unlockWorker;
            // Unlike LockBatchCommandRequest, which has only LockWorker, this request carries a
            // separate user flag.
            UnlockUser = unlockUser;
            UserToken = userToken;
        }

        public Guid BatchId;
        public bool UnlockWorker;
        public bool UnlockUser;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.UnlockBatch;
    }
}
