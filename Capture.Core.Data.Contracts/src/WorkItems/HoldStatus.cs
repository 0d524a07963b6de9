namespace Capture.Core.Data.Contracts.WorkItems
{
    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum HoldStatus : int
    {
        [global::System.Runtime.Serialization.EnumMember]
        None = 0,
        [global::System.Runtime.Serialization.EnumMember]
        VerifyHold = 1,
        [global::System.Runtime.Serialization.EnumMember]
        CallbackHold = 2,
        [global::System.Runtime.Serialization.EnumMember]
        PostHold = 3,
        /// <summary>
        /// This alias of VerifyHold (1) has no EnumMember, so it serializes as VerifyHold; Released
        /// keeps value 4 even though it is declared after the alias.
        /// </summary>
        Verify = VerifyHold,
        [global::System.Runtime.Serialization.EnumMember]
        Released = 4
    }
}
