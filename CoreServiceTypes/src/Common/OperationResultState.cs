/*
 * Lists the outcome states an operation result can report.
 */
namespace CoreServiceTypes.Common
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum OperationResultState
    {
        [EnumMember]
        Success,

        [EnumMember]
        Error,

        [EnumMember]
        CriticalError,

        /// <summary>
        /// These aliases reuse the values of CriticalError and Error.
        /// </summary>
        Critical = CriticalError,
        Fail = Error,
        Failure = Error
    }
}
