/*
 * Defines one data-only request class per command, each pairing a fixed CommandName tag with the
 * arguments that command needs. Every class has the same shape. A private field holds its own
 * CommandName and is exposed only through the explicit ICommandRequest.Command property. Public
 * fields are copied from the constructor parameters without checks. A caller builds a request with
 * the constructor and passes it on as an ICommandRequest, so code holding only the interface can
 * still read which command it carries. The classes share no state, and construction is the only
 * step they require.
 */
using System;
using System.Collections.Generic;

namespace CoreService
{
    /// <summary>
    /// Carries a batch identifier and a user token. The constructor stores both exactly as given,
    /// so Guid.Empty or a null token pass through without complaint.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(KeepBatchAliveCommandRequest))]
    public class KeepBatchAliveCommandRequest : ICommandRequest
    {
        /// <summary>
        /// Because this is an explicit interface implementation, Command is reachable only through
        /// an ICommandRequest reference, not through a variable typed as this class. The setter can
        /// overwrite the tag, after which it no longer names this class's command.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        /// <summary>
        /// On normal construction this initializer runs before the constructor body. Serializers
        /// that honour [Serializable] restore this private field from the stream instead of running
        /// the initializer, so the tag travels with the object.
        /// </summary>
        private CommandName _command = CommandName.KeepBatchAlive;

        public Guid BatchId;
        public string UserToken;

        public KeepBatchAliveCommandRequest(Guid batchId, string userToken)
        {
            this.BatchId = batchId;
            this.UserToken = userToken;
        }
    }
    /// <summary>
    /// Every lookup selector is optional. The constructor accepts any mix of set and null values
    /// and records them unchanged, leaving the receiver to decide which combination is meaningful.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetWorkflowLiteCommandRequest))]
    public class GetWorkflowLiteCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetWorkflowLite;

        /// <summary>
        /// Null means no identifier was supplied. That is distinct from Guid.Empty, which is stored
        /// as an ordinary value.
        /// </summary>
        public Guid? Id;
        public string Name;
        public int? Version;
        /// <summary>
        /// Holds three states: true, false, or null for not specified. Any check on it has to
        /// handle the null case separately from false.
        /// </summary>
        public bool? IncludePending;

        public GetWorkflowLiteCommandRequest(Guid? id, string name, int? version, bool? includePending)
        {
            this.Id = id;
            this.Name = name;
            this.Version = version;
            this.IncludePending = includePending;
        }
    }
    /// <summary>
    /// Takes no arguments; the command tag is the request's entire content.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetVersionCommandRequest))]
    public class GetVersionCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetVersion;

        public GetVersionCommandRequest()
        {
        }
    }
    /// <summary>
    /// Names a batch, the documents within it and the user token, all stored as passed.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(DownloadBatchCommandRequest))]
    public class DownloadBatchCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.DownloadBatch;

        public Guid BatchId;
        /// <summary>
        /// The constructor stores the list reference, not a copy, so items the caller adds or
        /// removes after construction are seen through this request. A null list stays null.
        /// </summary>
        public List<Guid> DocumentIds;
        public string UserToken;

        public DownloadBatchCommandRequest(Guid batchId, List<Guid> documentIds, string userToken)
        {
            this.BatchId = batchId;
            this.DocumentIds = documentIds;
            this.UserToken = userToken;
        }
    }
    /// <summary>
    /// Has exactly the same fields and constructor signature as the keep-alive request. Only the
    /// command tag tells the two apart, so they cannot be distinguished by shape.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StopBatchCommandRequest))]
    public class StopBatchCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StopBatch;

        public Guid BatchId;
        public string UserToken;

        public StopBatchCommandRequest(Guid batchId, string userToken)
        {
            this.BatchId = batchId;
            this.UserToken = userToken;
        }
    }
    /// <summary>
    /// Carries only a set of step identifiers.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetActivitiesCommandRequest))]
    public class GetActivitiesCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetActivities;

        /// <summary>
        /// The array reference is stored as is, so element changes made by the caller after
        /// construction show here. Null and empty arrays are both accepted.
        /// </summary>
        public Guid[] StepIds;

        public GetActivitiesCommandRequest(Guid[] stepIds)
        {
            this.StepIds = stepIds;
        }
    }
    /// <summary>
    /// Pairs a machine name string with a group identifier; neither value is checked.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetInstallStatusCommandRequest))]
    public class GetInstallStatusCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetInstallStatus;

        public string Machine;
        public Guid GroupId;

        public GetInstallStatusCommandRequest(string machine, Guid groupId)
        {
            this.Machine = machine;
            this.GroupId = groupId;
        }
    }
    /// <summary>
    /// Like the version request, it has no arguments and carries only its tag.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetDatabaseInformationCommandRequest))]
    public class GetDatabaseInformationCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetDatabaseInformation;

        public GetDatabaseInformationCommandRequest()
        {
        }
    }
    /// <summary>
    /// Describes a new role by name and three optional numeric defaults. A null default is kept as
    /// null, not replaced by a number.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddRoleCommandRequest))]
    public class AddRoleCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddRole;

        public int? DefaultWorkflowThreads;
        public int? DefaultPollingInterval;
        public string Name;
        public int? DefaultJobThreads;

        /// <summary>
        /// Three of the four parameters are int?, in the order workflow threads, polling interval,
        /// name, job threads. A positional call that swaps two of the numbers still compiles, and
        /// named arguments guard against that.
        /// </summary>
        public AddRoleCommandRequest(int? defaultWorkflowThreads, int? defaultPollingInterval, string name, int? defaultJobThreads)
        {
            this.DefaultWorkflowThreads = defaultWorkflowThreads;
            this.DefaultPollingInterval = defaultPollingInterval;
            this.Name = name;
            this.DefaultJobThreads = defaultJobThreads;
        }
    }
    /// <summary>
    /// Two optional selectors, nullable in the same way as the workflow lookup.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetRoleCommandRequest))]
    public class GetRoleCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetRole;

        public Guid? Id;
        public string Name;

        public GetRoleCommandRequest(Guid? id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
    }
    /// <summary>
    /// Wraps a whole Role object by reference; later changes to that object are visible through
    /// this request.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetRoleCommandRequest))]
    public class SetRoleCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetRole;

        public Capture.Core.Data.Api.Configuration.Role Role;

        public SetRoleCommandRequest(Capture.Core.Data.Api.Configuration.Role role)
        {
            this.Role = role;
        }
    }
    /// <summary>
    /// Has the same payload type as the set-role request and differs only in its command tag.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveRoleCommandRequest))]
    public class RemoveRoleCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemoveRole;

        public Capture.Core.Data.Api.Configuration.Role Role;

        public RemoveRoleCommandRequest(Capture.Core.Data.Api.Configuration.Role role)
        {
            this.Role = role;
        }
    }
    /// <summary>
    /// Identifies the endpoint with an object and adds a temporary directory path string.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddServiceEndpointEndpointCommandRequest))]
    public class AddServiceEndpointEndpointCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddServiceEndpointEndpoint;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;
        public string TempDirectory;

        public AddServiceEndpointEndpointCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint, string tempDirectory)
        {
            this.Endpoint = endpoint;
            this.TempDirectory = tempDirectory;
        }
    }
    /// <summary>
    /// Names the endpoint by machine and service strings instead of an endpoint object, plus the
    /// same temporary directory.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddServiceEndpointExplicitCommandRequest))]
    public class AddServiceEndpointExplicitCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddServiceEndpointExplicit;

        public string MachineName;
        public string ServiceName;
        public string TempDirectory;

        /// <summary>
        /// The order here is machine, then service. InstallServiceEndpoint takes service, then
        /// machine, so swapping the two strings between these calls compiles silently.
        /// </summary>
        public AddServiceEndpointExplicitCommandRequest(string machineName, string serviceName, string tempDirectory)
        {
            this.MachineName = machineName;
            this.ServiceName = serviceName;
            this.TempDirectory = tempDirectory;
        }
    }
    /// <summary>
    /// Holds everything an install needs in plain fields: names, an agent port, a temporary
    /// directory and logon credentials.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(InstallServiceEndpointCommandRequest))]
    public class InstallServiceEndpointCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.InstallServiceEndpoint;

        public string ServiceName;
        public string MachineName;
        /// <summary>
        /// A plain int, so it can never be left unset. Zero and negative values are stored like any
        /// other value.
        /// </summary>
        public int AgentPort;
        public string TempDirectory;
        public string LogonUsername;
        public string LogonPassword;

        /// <summary>
        /// Six positional parameters, five of them strings. Only the int in third place is
        /// protected by its type from being passed in the wrong slot.
        /// </summary>
        public InstallServiceEndpointCommandRequest(string serviceName, string machineName, int agentPort, string tempDirectory, string logonUsername, string logonPassword)
        {
            this.ServiceName = serviceName;
            this.MachineName = machineName;
            this.AgentPort = agentPort;
            this.TempDirectory = tempDirectory;
            this.LogonUsername = logonUsername;
            this.LogonPassword = logonPassword;
        }
    }
    /// <summary>
    /// Identifies the endpoint by object and supplies a user name and password alongside it.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(UninstallServiceEndpointExplicitCredentialsCommandRequest))]
    public class UninstallServiceEndpointExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.UninstallServiceEndpointExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;
        public string UserName;
        public string Password;

        public UninstallServiceEndpointExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint, string userName, string password)
        {
            this.Endpoint = endpoint;
            this.UserName = userName;
            this.Password = password;
        }
    }
    /// <summary>
    /// Carries only the endpoint object, with no separate credential fields, unlike the
    /// explicit-credentials variant above.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(UninstallServiceEndpointCredentialObjectCommandRequest))]
    public class UninstallServiceEndpointCredentialObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.UninstallServiceEndpointCredentialObject;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;

        public UninstallServiceEndpointCredentialObjectCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint)
        {
            this.Endpoint = endpoint;
        }
    }
    /// <summary>
    /// Each selector may be null. The constructor does not require that any of them be set.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetServiceEndpointCommandRequest))]
    public class GetServiceEndpointCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetServiceEndpoint;

        /// <summary>
        /// An int? here, whereas the workflow and role lookups use Guid? identifiers.
        /// </summary>
        public int? Id;
        public string MachineName;
        public string ServiceName;

        public GetServiceEndpointCommandRequest(int? id, string machineName, string serviceName)
        {
            this.Id = id;
            this.MachineName = machineName;
            this.ServiceName = serviceName;
        }
    }
    /// <summary>
    /// Wraps a single endpoint object by reference.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetServiceEndpointCommandRequest))]
    public class SetServiceEndpointCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetServiceEndpoint;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;

        public SetServiceEndpointCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint)
        {
            this.Endpoint = endpoint;
        }
    }
    /// <summary>
    /// Starts the family of four start requests, which differ by how the endpoint is named and
    /// whether credentials travel with it. This variant carries only the endpoint object.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointEndpointSetCommandRequest))]
    public class StartServiceEndpointEndpointSetCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StartServiceEndpointEndpointSet;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;

        public StartServiceEndpointEndpointSetCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint)
        {
            this.Endpoint = endpoint;
        }
    }
    /// <summary>
    /// Adds a user name and password to the endpoint object; both strings are stored unchecked.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointEndpointExplicitCredentialsCommandRequest))]
    public class StartServiceEndpointEndpointExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StartServiceEndpointEndpointExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;
        public string UserName;
        public string Password;

        public StartServiceEndpointEndpointExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint, string userName, string password)
        {
            this.Endpoint = endpoint;
            this.UserName = userName;
            this.Password = password;
        }
    }
    /// <summary>
    /// Names the endpoint by machine and service strings and also carries credentials.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointSpecificExplicitCredentialsCommandRequest))]
    public class StartServiceEndpointSpecificExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StartServiceEndpointSpecificExplicitCredentials;

        public string UserName;
        public string Password;
        public string MachineName;
        public string ServiceName;

        /// <summary>
        /// Credentials come first, then machine and service. Because all four parameters are
        /// strings, a positional call in the wrong order still compiles.
        /// </summary>
        public StartServiceEndpointSpecificExplicitCredentialsCommandRequest(string userName, string password, string machineName, string serviceName)
        {
            this.UserName = userName;
            this.Password = password;
            this.MachineName = machineName;
            this.ServiceName = serviceName;
        }
    }
    /// <summary>
    /// Names the endpoint by machine and service strings and carries no credentials.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StartServiceEndpointSpecificEndpointCommandRequest))]
    public class StartServiceEndpointSpecificEndpointCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StartServiceEndpointSpecificEndpoint;

        public string MachineName;
        public string ServiceName;

        public StartServiceEndpointSpecificEndpointCommandRequest(string machineName, string serviceName)
        {
            this.MachineName = machineName;
            this.ServiceName = serviceName;
        }
    }
    /// <summary>
    /// Mirrors the start family for stopping. This variant carries only the endpoint object.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointEndpointSetCommandRequest))]
    public class StopServiceEndpointEndpointSetCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StopServiceEndpointEndpointSet;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;

        public StopServiceEndpointEndpointSetCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint)
        {
            this.Endpoint = endpoint;
        }
    }
    /// <summary>
    /// Endpoint object plus explicit user name and password, matching the start counterpart field
    /// for field.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointEndpointExplicitCredentialsCommandRequest))]
    public class StopServiceEndpointEndpointExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StopServiceEndpointEndpointExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;
        public string UserName;
        public string Password;

        public StopServiceEndpointEndpointExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint, string userName, string password)
        {
            this.Endpoint = endpoint;
            this.UserName = userName;
            this.Password = password;
        }
    }
    /// <summary>
    /// Machine and service strings plus credentials, again matching the start counterpart.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointSpecificExplicitCredentialsCommandRequest))]
    public class StopServiceEndpointSpecificExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StopServiceEndpointSpecificExplicitCredentials;

        public string UserName;
        public string Password;
        public string MachineName;
        public string ServiceName;

        /// <summary>
        /// Same string-only parameter order as the start version: user name, password, machine,
        /// service.
        /// </summary>
        public StopServiceEndpointSpecificExplicitCredentialsCommandRequest(string userName, string password, string machineName, string serviceName)
        {
            this.UserName = userName;
            this.Password = password;
            this.MachineName = machineName;
            this.ServiceName = serviceName;
        }
    }
    /// <summary>
    /// Machine and service strings only, with no credentials.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(StopServiceEndpointSpecificEndpointCommandRequest))]
    public class StopServiceEndpointSpecificEndpointCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.StopServiceEndpointSpecificEndpoint;

        public string MachineName;
        public string ServiceName;

        public StopServiceEndpointSpecificEndpointCommandRequest(string machineName, string serviceName)
        {
            this.MachineName = machineName;
            this.ServiceName = serviceName;
        }
    }
    /// <summary>
    /// Extends the credential-object update with AccessUserName and AccessPassword. Its other nine
    /// fields match that class in name and type.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(UpdateServiceEndpointExplicitCredentialsCommandRequest))]
    public class UpdateServiceEndpointExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.UpdateServiceEndpointExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;
        public string InstallLocation;
        public string DatabaseName;
        public string Server;
        public string Instance;
        public string ServiceUserName;
        public string ServicePassword;
        /// <summary>
        /// Nullable, unlike AgentPort on the install request, so an unset port is represented as
        /// null rather than zero.
        /// </summary>
        public int? Port;
        public string AccessUserName;
        public string AccessPassword;
        public string DbPostPendString;

        /// <summary>
        /// Eleven parameters, nine of them strings, so only the leading endpoint object and the
        /// int? port are guarded by type. The access pair sits between the port and the final
        /// string.
        /// </summary>
        public UpdateServiceEndpointExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint, string installLocation, string databaseName, string server, string instance, string serviceUserName, string servicePassword, int? port, string accessUserName, string accessPassword, string dbPostPendString)
        {
            this.Endpoint = endpoint;
            this.InstallLocation = installLocation;
            this.DatabaseName = databaseName;
            this.Server = server;
            this.Instance = instance;
            this.ServiceUserName = serviceUserName;
            this.ServicePassword = servicePassword;
            this.Port = port;
            this.AccessUserName = accessUserName;
            this.AccessPassword = accessPassword;
            this.DbPostPendString = dbPostPendString;
        }
    }
    /// <summary>
    /// Same update payload as the explicit-credentials version, minus the access user name and
    /// password.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(UpdateServiceEndpointCredentialObjectCommandRequest))]
    public class UpdateServiceEndpointCredentialObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.UpdateServiceEndpointCredentialObject;

        public Capture.Core.Data.Api.Configuration.ServiceEndpoint Endpoint;
        public string InstallLocation;
        public string DatabaseName;
        public string Server;
        public string Instance;
        public string ServiceUserName;
        public string ServicePassword;
        public int? Port;
        public string DbPostPendString;

        /// <summary>
        /// Parameter order matches the explicit-credentials constructor with the access pair
        /// removed. Moving a call between the two means dropping or adding the two strings that
        /// follow the port.
        /// </summary>
        public UpdateServiceEndpointCredentialObjectCommandRequest(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint, string installLocation, string databaseName, string server, string instance, string serviceUserName, string servicePassword, int? port, string dbPostPendString)
        {
            this.Endpoint = endpoint;
            this.InstallLocation = installLocation;
            this.DatabaseName = databaseName;
            this.Server = server;
            this.Instance = instance;
            this.ServiceUserName = serviceUserName;
            this.ServicePassword = servicePassword;
            this.Port = port;
            this.DbPostPendString = dbPostPendString;
        }
    }
}
