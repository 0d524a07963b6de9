/*
 * Groups several operation results under one success flag and a rolled-up message. The flag is set
 * directly rather than computed from Results. The constructor creates an empty list and a blank
 * message, so neither is null.
 */
namespace CoreServiceTypes.Common
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(IsReference = true)]
    [KnownType(typeof(OperationResultSet))]
    public class OperationResultSet
    {
        public OperationResultSet()
        {
            this.Results = new List<OperationResult>();
            this.RolledUpMessage = new OperationResultMessage();
        }

        [DataMember]
        public bool SetResultSuccess { get; set; }

        [DataMember]
        public OperationResultMessage RolledUpMessage { get; set; }

        [DataMember]
        public IList<OperationResult> Results { get; set; }
    }

}
