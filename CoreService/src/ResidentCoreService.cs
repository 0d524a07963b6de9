/*
 * Defines one result class per endpoint start, stop or update command, all built to a single
 * pattern. Each class wraps the operation result it is given and tags it with a fixed CommandName.
 * Callers that hold only an ICommandResult read both values through explicitly implemented
 * interface members. The start and stop results carry a DataOperationResult<bool>, and the two
 * update results carry a DataOperationResult<string>. Every class is marked serializable, and each
 * names itself as a known type for the data contract serializer.
 */
using CoreServiceTypes;

namespace CoreService
{
    // Allows JSON encoding of message
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointEndpointSetCommandResult))]
    [System.Serializable]
    public class StartServiceEndpointEndpointSetCommandResult : ICommandResult
    {
        /// <summary>
        /// The public field is the typed result that callers holding the concrete class see
        /// directly. The interface view below returns the same object as the base OperationResult,
        /// which relies on DataOperationResult&lt;bool&gt; converting implicitly to that type.
        /// </summary>
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        /// <summary>
        /// This starts as the matching command name, but the interface setter can overwrite it
        /// later, so the tag is not fixed after construction.
        /// </summary>
        private CommandName _command = CommandName.StartServiceEndpointEndpointSet;
        /// <summary>
        /// This is an explicit implementation, so it can be reached only through an ICommandResult
        /// reference. It returns the current field value, so a later reassignment of
        /// OperationResult shows up here.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        /// <summary>
        /// The argument is stored unchanged with no null check, so a null result is kept and
        /// returned as null through both views.
        /// </summary>
        public StartServiceEndpointEndpointSetCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StartServiceEndpointEndpointSet)
        {
            this.OperationResult = StartServiceEndpointEndpointSet;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointEndpointExplicitCredentialsCommandResult))]
    [System.Serializable]
    public class StartServiceEndpointEndpointExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// This has the same shape as the endpoint-set start result; only the command tag below
        /// differs.
        /// </summary>
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        private CommandName _command = CommandName.StartServiceEndpointEndpointExplicitCredentials;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public StartServiceEndpointEndpointExplicitCredentialsCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StartServiceEndpointEndpointExplicitCredentials)
        {
            this.OperationResult = StartServiceEndpointEndpointExplicitCredentials;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointSpecificExplicitCredentialsCommandResult))]
    [System.Serializable]
    public class StartServiceEndpointSpecificExplicitCredentialsCommandResult : ICommandResult
    {
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        /// <summary>
        /// The tag identifies which start variant produced the boolean result, since all four start
        /// classes carry the same payload type.
        /// </summary>
        private CommandName _command = CommandName.StartServiceEndpointSpecificExplicitCredentials;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public StartServiceEndpointSpecificExplicitCredentialsCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StartServiceEndpointSpecificExplicitCredentials)
        {
            this.OperationResult = StartServiceEndpointSpecificExplicitCredentials;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointSpecificEndpointCommandResult))]
    [System.Serializable]
    public class StartServiceEndpointSpecificEndpointCommandResult : ICommandResult
    {
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        private CommandName _command = CommandName.StartServiceEndpointSpecificEndpoint;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        /// <summary>
        /// As with the other wrappers, the constructor only stores the reference, and the command
        /// tag comes from the field initializer.
        /// </summary>
        public StartServiceEndpointSpecificEndpointCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StartServiceEndpointSpecificEndpoint)
        {
            this.OperationResult = StartServiceEndpointSpecificEndpoint;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointEndpointSetCommandResult))]
    [System.Serializable]
    public class StopServiceEndpointEndpointSetCommandResult : ICommandResult
    {
        /// <summary>
        /// Stop results mirror the four start results one for one, again carrying a boolean
        /// payload.
        /// </summary>
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        private CommandName _command = CommandName.StopServiceEndpointEndpointSet;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public StopServiceEndpointEndpointSetCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StopServiceEndpointEndpointSet)
        {
            this.OperationResult = StopServiceEndpointEndpointSet;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointEndpointExplicitCredentialsCommandResult))]
    [System.Serializable]
    public class StopServiceEndpointEndpointExplicitCredentialsCommandResult : ICommandResult
    {
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        /// <summary>
        /// Its default tag is the explicit-credentials stop command, and it can be replaced through
        /// ICommandResult.Command.
        /// </summary>
        private CommandName _command = CommandName.StopServiceEndpointEndpointExplicitCredentials;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public StopServiceEndpointEndpointExplicitCredentialsCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StopServiceEndpointEndpointExplicitCredentials)
        {
            this.OperationResult = StopServiceEndpointEndpointExplicitCredentials;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointSpecificExplicitCredentialsCommandResult))]
    [System.Serializable]
    public class StopServiceEndpointSpecificExplicitCredentialsCommandResult : ICommandResult
    {
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        private CommandName _command = CommandName.StopServiceEndpointSpecificExplicitCredentials;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public StopServiceEndpointSpecificExplicitCredentialsCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StopServiceEndpointSpecificExplicitCredentials)
        {
            this.OperationResult = StopServiceEndpointSpecificExplicitCredentials;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointSpecificEndpointCommandResult))]
    [System.Serializable]
    public class StopServiceEndpointSpecificEndpointCommandResult : ICommandResult
    {
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;
        private CommandName _command = CommandName.StopServiceEndpointSpecificEndpoint;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public StopServiceEndpointSpecificEndpointCommandResult(CoreServiceTypes.Common.DataOperationResult<bool> StopServiceEndpointSpecificEndpoint)
        {
            this.OperationResult = StopServiceEndpointSpecificEndpoint;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(UpdateServiceEndpointExplicitCredentialsCommandResult))]
    [System.Serializable]
    public class UpdateServiceEndpointExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// Update results carry a string payload instead of a boolean, which the interface still
        /// exposes as the base OperationResult.
        /// </summary>
        public CoreServiceTypes.Common.DataOperationResult<string> OperationResult;
        private CommandName _command = CommandName.UpdateServiceEndpointExplicitCredentials;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        public UpdateServiceEndpointExplicitCredentialsCommandResult(CoreServiceTypes.Common.DataOperationResult<string> UpdateServiceEndpointExplicitCredentials)
        {
            this.OperationResult = UpdateServiceEndpointExplicitCredentials;
        }
    }
    [System.Runtime.Serialization.KnownType(typeof(UpdateServiceEndpointCredentialObjectCommandResult))]
    [System.Serializable]
    public class UpdateServiceEndpointCredentialObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// This has the same layout as the explicit-credentials update result, differing only in
        /// its command tag.
        /// </summary>
        public CoreServiceTypes.Common.DataOperationResult<string> OperationResult;
        private CommandName _command = CommandName.UpdateServiceEndpointCredentialObject;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get => _command; set => _command = value; }
        /// <summary>
        /// The parameter name matches the command, and the value is kept as given.
        /// </summary>
        public UpdateServiceEndpointCredentialObjectCommandResult(CoreServiceTypes.Common.DataOperationResult<string> UpdateServiceEndpointCredentialObject)
        {
            this.OperationResult = UpdateServiceEndpointCredentialObject;
        }
    }
}
