/*
 * Holds one message of an operation result: a state, plus a message and a label, each available
 * both as raw text and as a localization key.
 */
namespace CoreServiceTypes.Common
{
    using System.Runtime.Serialization;
    [DataContract(IsReference = true)]
    [KnownType(typeof(OperationResultMessage))]
    public class OperationResultMessage
    {
        public OperationResultMessage()
        {
        }

        /// <summary>
        /// OperationResult's copy constructor uses this to copy each message. All five properties
        /// are copied; the strings are shared, which is harmless because strings are immutable.
        /// </summary>
        public OperationResultMessage(OperationResultMessage operationResultMessage)
        {
            State = operationResultMessage.State;
            MessageRaw = operationResultMessage.MessageRaw;
            MessageLocalizedKey = operationResultMessage.MessageLocalizedKey;
            LabelRaw = operationResultMessage.LabelRaw;
            LabelLocalizedKey = operationResultMessage.LabelLocalizedKey;
        }

        [DataMember]
        public OperationResultState State { get; set; }

        [DataMember]
        public string MessageRaw { get; set; }

        [DataMember]
        public string MessageLocalizedKey { get; set; }

        [DataMember]
        public string LabelRaw { get; set; }

        [DataMember]
        public string LabelLocalizedKey { get; set; }
    }

}
