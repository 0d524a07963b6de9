/*
 * Pairs an OperationResult's messages and state with a typed payload; constructors record the
 * calling method's name, take over another result's name and messages, or label the result
 * Default.
 */
namespace CoreServiceTypes.Common
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [DataContract(IsReference = true)]
    public class DataOperationResult<T> : OperationResult
    {
        [DataMember]
        public T Data { get; set; }

        public DataOperationResult()
        {
            this.Operation = new StackTrace().GetFrame(1).GetMethod().Name;
        }

        public DataOperationResult(OperationResult result, T data)
            : base()
        {
            this.Operation = result.Operation;
            // The source's message list is shared, not copied, so messages added to either result
            // appear in both.
            this.ResultMessages = result.ResultMessages;
            this.Data = data;
        }

        public DataOperationResult(T data) :
            base()
        {
            var operationResult = new OperationResult();
            this.Data = data;
            this.Operation = "Default";
        }
    }
}
