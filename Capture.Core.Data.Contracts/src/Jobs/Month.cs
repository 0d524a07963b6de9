/*
 * Enumerates months as byte values counted from zero and serialized by name through DataContract.
 */
namespace Capture.Core.Data.Contracts.Jobs
{
    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum Month : byte
    {
        /// <summary>
        /// Zero-based, unlike the 1-based DateTime.Month: March is DateTime.Month 3 but Month value
        /// 2, so converting between them subtracts or adds one.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember]
        January = 0,
        [global::System.Runtime.Serialization.EnumMember]
        February = 1,
        [global::System.Runtime.Serialization.EnumMember]
        March = 2,
        [global::System.Runtime.Serialization.EnumMember]
        April = 3,
        [global::System.Runtime.Serialization.EnumMember]
        May = 4,
        [global::System.Runtime.Serialization.EnumMember]
        June = 5,
        [global::System.Runtime.Serialization.EnumMember]
        July = 6,
        [global::System.Runtime.Serialization.EnumMember]
        August = 7,
        [global::System.Runtime.Serialization.EnumMember]
        September = 8,
        [global::System.Runtime.Serialization.EnumMember]
        October = 9,
        [global::System.Runtime.Serialization.EnumMember]
        November = 10,
        /// <summary>
        /// December is 11, the highest value, and the trailing comma after it is legal C#.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember]
        December = 11,
    }
}
