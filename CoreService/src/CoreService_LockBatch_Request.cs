/*
 * Request for the LockBatch command carrying the batch id, the LockWorker flag and the user token,
 * all stored as passed.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(LockBatchCommandRequest))]
    public class LockBatchCommandRequest : ICommandRequest
    {
        public LockBatchCommandRequest(Guid batchId, bool lockWorker, string userToken)
        {
            BatchId = batchId;
            LockWorker = lockWorker;
            UserToken = userToken;
        }

        public Guid BatchId;
        /// <summary>
        /// Compare UnlockBatchCommandRequest, which splits the release into separate worker and
        /// user flags.
        /// </summary>
        public bool LockWorker;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.LockBatch;
    }
}
