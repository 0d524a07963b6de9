/*
 * Request for the SaveBatch command carrying the batch id and user token, both copied unchanged.
 * The field initializer presets the command name to SaveBatch.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SaveBatchCommandRequest))]
    public class SaveBatchCommandRequest : ICommandRequest
    {
        public SaveBatchCommandRequest(Guid batchId, string userToken)
        {
            BatchId = batchId;
            UserToken = userToken;
        }

        public Guid BatchId;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SaveBatch;
    }
}
