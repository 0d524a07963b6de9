/*
 * Collects the messages one operation produced, names the operation, and derives an overall state
 * from those messages. State is never stored; each read recomputes it from the current message
 * list.
 */
namespace CoreServiceTypes.Common
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(IsReference = true)]
    [KnownType(typeof(OperationResult))]
    public class OperationResult
    {
        private IList<OperationResultMessage> _resultMessages = new List<OperationResultMessage>();

        public OperationResult()
        {
            // Frame 1 is the method that called this constructor, so its name becomes the
            // operation name.
            this.Operation = new StackTrace().GetFrame(1).GetMethod().Name;
        }

        public OperationResult(string operation)
        {
            this.Operation = operation;
        }

        public OperationResult(OperationResult operationResult)
        {
            this.Operation = operationResult.Operation;
            foreach (var item in operationResult.ResultMessages)
            {
                // Each message is copied, so editing the new result's messages leaves the source
                // untouched.
                this._resultMessages.Add(new OperationResultMessage(item));
            }
        }

        [DataMember]
        public OperationResultState State
        {
            get
            {
                // CriticalError outranks Error: Error plus CriticalError gives CriticalError,
                // Error alone gives Error, and an empty list gives Success.
                return this.ResultMessages.Any(x => x.State == OperationResultState.CriticalError) ?
                    OperationResultState.CriticalError :
                       this.ResultMessages.Any(x => x.State == OperationResultState.Error) ?
                           OperationResultState.Error
                           : OperationResultState.Success;
            }

            // The empty setter gives the serializer a member to write to, while reads stay
            // derived.
            set { }
        }

        [DataMember]
        public IList<OperationResultMessage> ResultMessages
        {
            get { return this._resultMessages; }
            set { this._resultMessages = value; }
        }

        [DataMember]
        public string Operation { get; set; }
    }
}
