/*
 * Defines serializable request messages, one class per command, that carry the arguments of
 * worker, workflow, activity and job-schedule operations behind the ICommandRequest interface.
 * Each class pairs a private CommandName field, preset by its initializer, with an explicitly
 * implemented Command property, so a receiver holding only an ICommandRequest can read which
 * operation the object stands for and then cast to the matching class to reach its public fields.
 * Most operations come in pairs: a ByObject form that carries a whole configuration object and a
 * ById form that carries a nullable identifier instead. Each constructor copies its arguments into
 * same-named fields with no checks, so null strings, null references and out-of-range numbers pass
 * through unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// Holds the arguments of an InstallWorker command: service and role names, a logon account,
    /// the target machine and agent port, and optional thread and polling settings.
    /// </summary>
    [Serializable]
    [KnownType(typeof(InstallWorkerCommandRequest))]
    public class InstallWorkerCommandRequest : ICommandRequest
    {
        /// <summary>
        /// Implemented explicitly, so Command is reachable only through an ICommandRequest
        /// reference and not on the concrete type; the setter writes the same backing field, so
        /// anyone who retags the object must keep the tag consistent with the fields this class
        /// carries.
        /// </summary>
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// The initializer runs before the constructor body and no constructor touches this field,
        /// so every new instance reports InstallWorker; because the type is [Serializable], the
        /// field is stored with the others and carries the tag across serialization.
        /// </summary>
        private CommandName _command = CommandName.InstallWorker;

        public string ServiceName;
        public string RoleName;
        public string LogonUsername;
        public string LogonPassword;
        public string MachineName;
        /// <summary>
        /// Plain int with no range check, so 0, negative numbers or values above 65535 are stored
        /// as given; unlike the three settings below it cannot be left unset.
        /// </summary>
        public int AgentPort;
        /// <summary>
        /// Nullable Int16, so a caller can pass null to leave the thread count unset; a given value
        /// is limited to -32768..32767 only by the type, and nothing here rejects zero or
        /// negatives.
        /// </summary>
        public Int16? WorkflowThreads;
        public Int16? JobThreads;
        /// <summary>
        /// Nullable int, stored without a range check; null leaves the interval unset, as with the
        /// thread counts above.
        /// </summary>
        public int? PollingInterval;
        /// <summary>
        /// A plain bool, so unlike SyncWorker's WaitForConfirmation it has no unset state and is
        /// always either true or false.
        /// </summary>
        public bool Wait;

        /// <summary>
        /// Copies the ten arguments into their fields in declaration order; because several
        /// neighbouring parameters are strings, swapping two of them at a call site still compiles
        /// and silently swaps the values, for example logonUsername and logonPassword.
        /// </summary>
        public InstallWorkerCommandRequest(string serviceName, string roleName, string logonUsername, string logonPassword, string machineName, int agentPort, Int16? workflowThreads, Int16? jobThreads, int? pollingInterval, bool wait)
        {
            ServiceName = serviceName;
            RoleName = roleName;
            LogonUsername = logonUsername;
            LogonPassword = logonPassword;
            MachineName = machineName;
            AgentPort = agentPort;
            WorkflowThreads = workflowThreads;
            JobThreads = jobThreads;
            PollingInterval = pollingInterval;
            Wait = wait;
        }
    }

    /// <summary>
    /// Holds only the three values that pick out a worker service for an UninstallWorker command:
    /// service name, machine name and agent port, with none of the install settings.
    /// </summary>
    [Serializable]
    [KnownType(typeof(UninstallWorkerCommandRequest))]
    public class UninstallWorkerCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to UninstallWorker for every new instance; no constructor changes it.
        /// </summary>
        private CommandName _command = CommandName.UninstallWorker;

        public string ServiceName;
        public string MachineName;
        public int AgentPort;

        /// <summary>
        /// Stores the arguments as given; a null serviceName or machineName is kept as null.
        /// </summary>
        public UninstallWorkerCommandRequest(string serviceName, string machineName, int agentPort)
        {
            ServiceName = serviceName;
            MachineName = machineName;
            AgentPort = agentPort;
        }
    }

    /// <summary>
    /// Holds the arguments of an UpdateWorkerExplicitCredentials command: a Worker object, an
    /// install location, a database location split into server, instance and database name, a
    /// worker account, a second access account and a suffix string.
    /// </summary>
    [Serializable]
    [KnownType(typeof(UpdateWorkerExplicitCredentialsCommandRequest))]
    public class UpdateWorkerExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to UpdateWorkerExplicitCredentials; this tag and the two
        /// AccessUserName/AccessPassword fields are what set this class apart from
        /// UpdateWorkerCredentialObjectCommandRequest.
        /// </summary>
        private CommandName _command = CommandName.UpdateWorkerExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.Worker Worker;
        public string InstallLocation;
        public string DatabaseName;
        public string Server;
        public string Instance;
        public string WorkerUserName;
        public string WorkerPassword;
        /// <summary>
        /// This second account is the only data this class carries beyond the credential-object
        /// variant below.
        /// </summary>
        public string AccessUserName;
        public string AccessPassword;
        public string DbPostPendString;

        /// <summary>
        /// Takes ten arguments in field order, nine of them strings, so the compiler cannot catch
        /// two transposed strings such as server and instance, or the worker pair and the access
        /// pair.
        /// </summary>
        public UpdateWorkerExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker, string installLocation, string databaseName, string server, string instance
                                                            , string workerUserName, string workerPassword, string accessUserName, string accessPassword, string dbPostPendString)
        {
            Worker = worker;
            InstallLocation = installLocation;
            DatabaseName = databaseName;
            Server = server;
            Instance = instance;
            WorkerUserName = workerUserName;
            WorkerPassword = workerPassword;
            AccessUserName = accessUserName;
            AccessPassword = accessPassword;
            DbPostPendString = dbPostPendString;
        }
    }

    /// <summary>
    /// Holds the arguments of an UpdateWorkerCredentialObject command: the same Worker, location,
    /// database and worker-account fields as the explicit-credentials request, without the access
    /// account.
    /// </summary>
    [Serializable]
    [KnownType(typeof(UpdateWorkerCredentialObjectCommandRequest))]
    public class UpdateWorkerCredentialObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to UpdateWorkerCredentialObject on construction.
        /// </summary>
        private CommandName _command = CommandName.UpdateWorkerCredentialObject;

        public Capture.Core.Data.Api.Configuration.Worker Worker;
        public string InstallLocation;
        public string DatabaseName;
        public string Server;
        public string Instance;
        public string WorkerUserName;
        public string WorkerPassword;
        public string DbPostPendString;

        /// <summary>
        /// Takes eight arguments in field order; as in the explicit-credentials constructor,
        /// adjacent string parameters can be transposed without a compile error.
        /// </summary>
        public UpdateWorkerCredentialObjectCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker, string installLocation, string databaseName, string server, string instance
                                                          , string workerUserName, string workerPassword, string dbPostPendString)
        {
            Worker = worker;
            InstallLocation = installLocation;
            DatabaseName = databaseName;
            Server = server;
            Instance = instance;
            WorkerUserName = workerUserName;
            WorkerPassword = workerPassword;
            DbPostPendString = dbPostPendString;
        }
    }

    /// <summary>
    /// Holds the single Worker argument of a RemoveWorker command.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveWorkerCommandRequest))]
    public class RemoveWorkerCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to RemoveWorker; a receiver reading this tag knows Worker is the only payload.
        /// </summary>
        private CommandName _command = CommandName.RemoveWorker;

        public Capture.Core.Data.Api.Configuration.Worker Worker;

        public RemoveWorkerCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker)
        {
            Worker = worker;
        }
    }

    /// <summary>
    /// One of four start requests: this one names the worker by its Worker object and carries no
    /// account, whereas the ExplicitCredentials forms add UserName and Password and the Specific
    /// forms name the worker by machine and service name instead of an object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StartWorkerWorkerSetCommandRequest))]
    public class StartWorkerWorkerSetCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StartWorkerWorkerSet.
        /// </summary>
        private CommandName _command = CommandName.StartWorkerWorkerSet;

        public Capture.Core.Data.Api.Configuration.Worker Worker;

        public StartWorkerWorkerSetCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker)
        {
            Worker = worker;
        }
    }

    /// <summary>
    /// Start request that names the worker by its Worker object and adds an explicit user name and
    /// password.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StartWorkerWorkerExplicitCredentialsCommandRequest))]
    public class StartWorkerWorkerExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StartWorkerWorkerExplicitCredentials.
        /// </summary>
        private CommandName _command = CommandName.StartWorkerWorkerExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.Worker Worker;
        public string UserName;
        public string Password;

        /// <summary>
        /// Stores the object and both strings unchanged; null credentials are kept as null.
        /// </summary>
        public StartWorkerWorkerExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker, string userName, string password)
        {
            Worker = worker;
            UserName = userName;
            Password = password;
        }
    }

    /// <summary>
    /// Start request that names the worker by machine name and service name rather than by object,
    /// and carries an explicit user name and password.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StartWorkerSpecificExplicitCredentialsCommandRequest))]
    public class StartWorkerSpecificExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StartWorkerSpecificExplicitCredentials.
        /// </summary>
        private CommandName _command = CommandName.StartWorkerSpecificExplicitCredentials;

        public string UserName;
        public string Password;
        public string MachineName;
        public string ServiceName;

        /// <summary>
        /// All four parameters are strings, with the account first and the location second; a call
        /// that passes machine and service first still compiles and stores them in the credential
        /// fields.
        /// </summary>
        public StartWorkerSpecificExplicitCredentialsCommandRequest(string userName, string password, string machineName, string serviceName)
        {
            UserName = userName;
            Password = password;
            MachineName = machineName;
            ServiceName = serviceName;
        }
    }

    /// <summary>
    /// Start request that names the worker by machine and service name only, with no account
    /// fields.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StartWorkerSpecificWorkerSetCommandRequest))]
    public class StartWorkerSpecificWorkerSetCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StartWorkerSpecificWorkerSet.
        /// </summary>
        private CommandName _command = CommandName.StartWorkerSpecificWorkerSet;

        public string MachineName;
        public string ServiceName;

        /// <summary>
        /// Parameters follow the same machine-then-service order as the explicit-credentials form,
        /// minus the leading account pair.
        /// </summary>
        public StartWorkerSpecificWorkerSetCommandRequest(string machineName, string serviceName)
        {
            MachineName = machineName;
            ServiceName = serviceName;
        }
    }

    /// <summary>
    /// Stop counterpart of StartWorkerWorkerSetCommandRequest, with the same single Worker field.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StopWorkerWorkerSetCommandRequest))]
    public class StopWorkerWorkerSetCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StopWorkerWorkerSet; this tag is the only thing that sets the object apart
        /// from its start counterpart, since the fields are identical.
        /// </summary>
        private CommandName _command = CommandName.StopWorkerWorkerSet;

        public Capture.Core.Data.Api.Configuration.Worker Worker;

        public StopWorkerWorkerSetCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker)
        {
            Worker = worker;
        }
    }

    /// <summary>
    /// Stop counterpart of the start request that carries a Worker object plus a user name and
    /// password.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StopWorkerWorkerExplicitCredentialsCommandRequest))]
    public class StopWorkerWorkerExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StopWorkerWorkerExplicitCredentials.
        /// </summary>
        private CommandName _command = CommandName.StopWorkerWorkerExplicitCredentials;

        public Capture.Core.Data.Api.Configuration.Worker Worker;
        public string UserName;
        public string Password;

        public StopWorkerWorkerExplicitCredentialsCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker, string userName, string password)
        {
            Worker = worker;
            UserName = userName;
            Password = password;
        }
    }

    /// <summary>
    /// Stop counterpart of the start request that names the worker by machine and service and adds
    /// an account.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StopWorkerSpecificExplicitCredentialsCommandRequest))]
    public class StopWorkerSpecificExplicitCredentialsCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StopWorkerSpecificExplicitCredentials.
        /// </summary>
        private CommandName _command = CommandName.StopWorkerSpecificExplicitCredentials;

        public string UserName;
        public string Password;
        public string MachineName;
        public string ServiceName;

        /// <summary>
        /// Same all-string parameter order as the start form: user name, password, machine name,
        /// service name.
        /// </summary>
        public StopWorkerSpecificExplicitCredentialsCommandRequest(string userName, string password, string machineName, string serviceName)
        {
            UserName = userName;
            Password = password;
            MachineName = machineName;
            ServiceName = serviceName;
        }
    }

    /// <summary>
    /// Stop counterpart of the machine-and-service start request, with no account fields.
    /// </summary>
    [Serializable]
    [KnownType(typeof(StopWorkerSpecificWorkerSetCommandRequest))]
    public class StopWorkerSpecificWorkerSetCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to StopWorkerSpecificWorkerSet.
        /// </summary>
        private CommandName _command = CommandName.StopWorkerSpecificWorkerSet;

        public string MachineName;
        public string ServiceName;

        public StopWorkerSpecificWorkerSetCommandRequest(string machineName, string serviceName)
        {
            MachineName = machineName;
            ServiceName = serviceName;
        }
    }



    /// <summary>
    /// Holds the arguments of a SyncWorkerByObject command: the Worker object and an optional wait
    /// flag.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SyncWorkerByObjectCommandRequest))]
    public class SyncWorkerByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to SyncWorkerByObject.
        /// </summary>
        private CommandName _command = CommandName.SyncWorkerByObject;

        public Capture.Core.Data.Api.Configuration.Worker Worker;
        /// <summary>
        /// Nullable bool, so it has three states, null, true and false, where InstallWorker's Wait
        /// has only two.
        /// </summary>
        public Boolean? WaitForConfirmation;

        public SyncWorkerByObjectCommandRequest(Capture.Core.Data.Api.Configuration.Worker worker, Boolean? waitForConfirmation)
        {
            Worker = worker;
            WaitForConfirmation = waitForConfirmation;
        }
    }

    /// <summary>
    /// Holds the arguments of a SyncWorkerById command; the worker is named by an int identifier,
    /// not by the Guid identifiers the workflow and activity requests use.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SyncWorkerByIdCommandRequest))]
    public class SyncWorkerByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to SyncWorkerById.
        /// </summary>
        private CommandName _command = CommandName.SyncWorkerById;

        /// <summary>
        /// Nullable int, so a request can be built with no id at all; nothing here rejects null,
        /// zero or negative values.
        /// </summary>
        public int? WorkerId;
        public Boolean? WaitForConfirmation;

        public SyncWorkerByIdCommandRequest(int? workerId, Boolean? waitForConfirmation)
        {
            WorkerId = workerId;
            WaitForConfirmation = waitForConfirmation;
        }
    }





/// <summary>
/// Holds the arguments of an AddWorkflow command: an optional caller-chosen Guid, an optional base
/// workflow id, a name and a work item type.
/// </summary>
[Serializable]
    [KnownType(typeof(AddWorkflowCommandRequest))]
    public class AddWorkflowCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to AddWorkflow.
        /// </summary>
        private CommandName _command = CommandName.AddWorkflow;

        public Guid? SpecifiedGuid;
        public Guid? WorkflowBaseID;
        public String Name;
        /// <summary>
        /// WorkItemType is declared nullable elsewhere in this file, so it is a value type; here it
        /// is not nullable, so a request always carries some value, the type's default if the
        /// caller passes it.
        /// </summary>
        public Capture.Core.Data.Contracts.Configuration.WorkItemType WorkItemType;

        public AddWorkflowCommandRequest(Guid? specifiedGuid, Guid? workflowBaseID, String name, Capture.Core.Data.Contracts.Configuration.WorkItemType workItemType)
        {
            SpecifiedGuid = specifiedGuid;
            WorkflowBaseID = workflowBaseID;
            Name = name;
            WorkItemType = workItemType;
        }
    }

    /// <summary>
    /// Holds the arguments of a GetWorkflow command; all four lookup fields are nullable, so a
    /// caller can fill any subset of id, name, version and the pending flag.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetWorkflowCommandRequest))]
    public class GetWorkflowCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to GetWorkflow.
        /// </summary>
        private CommandName _command = CommandName.GetWorkflow;

        public Guid? Id;
        public String Name;
        public int? Version;
        public Boolean? IncludePending;

        /// <summary>
        /// Stores all four arguments as given; which combination of them the receiver uses is not
        /// decided by this class.
        /// </summary>
        public GetWorkflowCommandRequest(Guid? id, string name, int? version, Boolean? includePending)
        {
            Id = id;
            Name = name;
            Version = version;
            IncludePending = includePending;
        }
    }

    /// <summary>
    /// Holds the single ActivityProcess object of a SetWorkflowByObject command.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetWorkflowByObjectCommandRequest))]
    public class SetWorkflowByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to SetWorkflowByObject.
        /// </summary>
        private CommandName _command = CommandName.SetWorkflowByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess Workflow;

        public SetWorkflowByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflow)
        {
            Workflow = workflow;
        }
    }

    /// <summary>
    /// Holds the arguments of a SetWorkflowById command: the workflow id plus an optional first
    /// step id and an optional work item type.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetWorkflowByIdCommandRequest))]
    public class SetWorkflowByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to SetWorkflowById.
        /// </summary>
        private CommandName _command = CommandName.SetWorkflowById;

        public Guid? WorkflowId;
        public Guid? FirstStepId;
        /// <summary>
        /// Nullable here, unlike the same type in AddWorkflowCommandRequest, so this request can
        /// leave the work item type unset.
        /// </summary>
        public Capture.Core.Data.Contracts.Configuration.WorkItemType? WorkItemType;

        public SetWorkflowByIdCommandRequest(Guid? workflowId, Guid? firstStepId, Capture.Core.Data.Contracts.Configuration.WorkItemType? workItemType)
        {
            WorkflowId = workflowId;
            FirstStepId = firstStepId;
            WorkItemType = workItemType;
        }
    }


    /// <summary>
    /// Holds the arguments of a RemoveWorkflowByObject command: the ActivityProcess object and a
    /// flag named IncludeActivitys.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveWorkflowByObjectCommandRequest))]
    public class RemoveWorkflowByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to RemoveWorkflowByObject.
        /// </summary>
        private CommandName _command = CommandName.RemoveWorkflowByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess Workflow;
        /// <summary>
        /// A plain bool, so the flag always has a definite value; the field name is spelled as it
        /// stands and must stay so, since serializers use field names.
        /// </summary>
        public bool IncludeActivitys;

        public RemoveWorkflowByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, bool includeActivitys)
        {
            Workflow = workflow;
            IncludeActivitys = includeActivitys;
        }
    }

    /// <summary>
    /// Id-based form of the remove request, carrying a nullable workflow Guid and the same
    /// IncludeActivitys flag.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveWorkflowByIdCommandRequest))]
    public class RemoveWorkflowByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to RemoveWorkflowById.
        /// </summary>
        private CommandName _command = CommandName.RemoveWorkflowById;

        public Guid? WorkflowId;
        public bool IncludeActivitys;

        public RemoveWorkflowByIdCommandRequest(Guid? workflowId, bool includeActivitys)
        {
            WorkflowId = workflowId;
            IncludeActivitys = includeActivitys;
        }
    }

    /// <summary>
    /// Holds the arguments of a CopyWorkflowByObject command: the source ActivityProcess, a name
    /// for the copy and an optional Guid for it.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CopyWorkflowByObjectCommandRequest))]
    public class CopyWorkflowByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to CopyWorkflowByObject.
        /// </summary>
        private CommandName _command = CommandName.CopyWorkflowByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess WorkflowFrom;
        public String CopiedName;
        public Guid? SpecifiedGuid;

        public CopyWorkflowByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflowFrom, string copiedName, Guid? specifiedGuid)
        {
            WorkflowFrom = workflowFrom;
            CopiedName = copiedName;
            SpecifiedGuid = specifiedGuid;
        }
    }

    /// <summary>
    /// Id-based form of the copy request, naming the source by a nullable Guid instead of an
    /// object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CopyWorkflowByIdCommandRequest))]
    public class CopyWorkflowByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to CopyWorkflowById.
        /// </summary>
        private CommandName _command = CommandName.CopyWorkflowById;

        public Guid? WorkflowId;
        public String CopiedName;
        public Guid? SpecifiedGuid;

        /// <summary>
        /// Two of the three parameters are Guid?, so passing specifiedGuid where workflowId belongs
        /// compiles and swaps the source and the requested id.
        /// </summary>
        public CopyWorkflowByIdCommandRequest(Guid? workflowId, string copiedName, Guid? specifiedGuid)
        {
            WorkflowId = workflowId;
            CopiedName = copiedName;
            SpecifiedGuid = specifiedGuid;
        }
    }


    /// <summary>
    /// Holds the arguments of a CheckOutWorkflowByObject command: the workflow object and a user
    /// token string.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CheckOutWorkflowByObjectCommandRequest))]
    public class CheckOutWorkflowByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to CheckOutWorkflowByObject.
        /// </summary>
        private CommandName _command = CommandName.CheckOutWorkflowByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess Workflow;
        public String UserToken;

        public CheckOutWorkflowByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, string userToken)
        {
            Workflow = workflow;
            UserToken = userToken;
        }
    }

    /// <summary>
    /// Id-based form of the check-out request, with a nullable workflow Guid and the same user
    /// token.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CheckOutWorkflowByIdCommandRequest))]
    public class CheckOutWorkflowByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to CheckOutWorkflowById.
        /// </summary>
        private CommandName _command = CommandName.CheckOutWorkflowById;

        public Guid? WorkflowId;
        public String UserToken;

        public CheckOutWorkflowByIdCommandRequest(Guid? workflowId, string userToken)
        {
            WorkflowId = workflowId;
            UserToken = userToken;
        }
    }

    /// <summary>
    /// Holds the arguments of a CheckInWorkflowByObject command: the checked-out workflow object,
    /// the user token, an optional UpdateInflight flag and an InFlightStep activity.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CheckInWorkflowByObjectCommandRequest))]
    public class CheckInWorkflowByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to CheckInWorkflowByObject.
        /// </summary>
        private CommandName _command = CommandName.CheckInWorkflowByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess WorkflowCheckedOut;
        public String UserToken;
        public bool? UpdateInflight;
        /// <summary>
        /// Typed as Capture.Core.Data.Configuration.Activity, a different namespace from the
        /// Capture.Core.Data.Api.Configuration.Activity used by the activity requests below, so an
        /// object of one cannot be assigned here as the other.
        /// </summary>
        public Capture.Core.Data.Configuration.Activity InFlightStep;

        public CheckInWorkflowByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflowCheckedOut, string userToken, bool? updateInflight, Capture.Core.Data.Configuration.Activity inFlightStep)
        {
            WorkflowCheckedOut = workflowCheckedOut;
            UserToken = userToken;
            UpdateInflight = updateInflight;
            InFlightStep = inFlightStep;
        }
    }

    /// <summary>
    /// Id-based form of the check-in request, with the same token, flag and InFlightStep fields.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CheckInWorkflowByIdCommandRequest))]
    public class CheckInWorkflowByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to CheckInWorkflowById.
        /// </summary>
        private CommandName _command = CommandName.CheckInWorkflowById;

        public Guid? WorkflowIdCheckedOut;
        public String UserToken;
        public bool? UpdateInflight;
        public Capture.Core.Data.Configuration.Activity InFlightStep;

        /// <summary>
        /// Argument order matches the object form, with a Guid? in place of the workflow object.
        /// </summary>
        public CheckInWorkflowByIdCommandRequest(Guid? workflowIdCheckedOut, string userToken, bool? updateInflight, Capture.Core.Data.Configuration.Activity inFlightStep)
        {
            WorkflowIdCheckedOut = workflowIdCheckedOut;
            UserToken = userToken;
            UpdateInflight = updateInflight;
            InFlightStep = inFlightStep;
        }
    }

    /// <summary>
    /// Holds the arguments of an UndoCheckOutWorkflowByObject command: the checked-out workflow
    /// object and the user token.
    /// </summary>
    [Serializable]
    [KnownType(typeof(UndoCheckOutWorkflowByObjectCommandRequest))]
    public class UndoCheckOutWorkflowByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to UndoCheckOutWorkflowByObject.
        /// </summary>
        private CommandName _command = CommandName.UndoCheckOutWorkflowByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess WorkflowCheckedOut;
        public String UserToken;

        public UndoCheckOutWorkflowByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflowCheckedOut, string userToken)
        {
            WorkflowCheckedOut = workflowCheckedOut;
            UserToken = userToken;
        }
    }


    /// <summary>
    /// Id-based form of the undo request; its id field is named WorkflowId, not
    /// WorkflowIdCheckedOut as in the check-in request.
    /// </summary>
    [Serializable]
    [KnownType(typeof(UndoCheckOutWorkflowByIdCommandRequest))]
    public class UndoCheckOutWorkflowByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to UndoCheckOutWorkflowById.
        /// </summary>
        private CommandName _command = CommandName.UndoCheckOutWorkflowById;

        public Guid? WorkflowId;
        public String UserToken;

        public UndoCheckOutWorkflowByIdCommandRequest(Guid? workflowId, string userToken)
        {
            WorkflowId = workflowId;
            UserToken = userToken;
        }
    }




    /// <summary>
    /// Holds the arguments of an AddActivityByObject command: the owning workflow object, an
    /// optional id, optional positive and negative next-activity links, a retry count, a definition
    /// id, parameter, routing and metadata strings, and an optional breakout workflow id.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddActivityByObjectCommandRequest))]
    public class AddActivityByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to AddActivityByObject.
        /// </summary>
        private CommandName _command = CommandName.AddActivityByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess Workflow;
        public Guid? SpecifiedGuid;
        public Guid? PositiveNextActivity;
        public Guid? NegativeNextActivity;
        /// <summary>
        /// Non-nullable here, so every add request carries a retry count, with no range check
        /// beyond the Int16 limits.
        /// </summary>
        public Int16 RetryCount;
        /// <summary>
        /// A plain Guid, not nullable, so an add request always carries a definition id even if the
        /// caller supplies the type's default value.
        /// </summary>
        public Guid DefinitionID;
        public string ActivityParameters;
        public string RoutingExpression;
        public Guid? BreakoutWorkflowId;
        public string MetaData;

        /// <summary>
        /// Four of the ten parameters are Guid? and three are strings, so transposed neighbours
        /// such as positiveNextActivity and negativeNextActivity compile and swap the links.
        /// </summary>
        public AddActivityByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, Guid? specifiedGuid, Guid? positiveNextActivity, Guid? negativeNextActivity, Int16 retryCount, Guid definitionID, string activityParameters, string routingExpression, Guid? breakoutWorkflowId, string metaData)
        {
            Workflow = workflow;
            SpecifiedGuid = specifiedGuid;
            PositiveNextActivity = positiveNextActivity;
            NegativeNextActivity = negativeNextActivity;
            RetryCount = retryCount;
            DefinitionID = definitionID;
            ActivityParameters = activityParameters;
            RoutingExpression = routingExpression;
            BreakoutWorkflowId = breakoutWorkflowId;
            MetaData = metaData;
        }
    }

    /// <summary>
    /// Id-based form of the add request; it differs from the object form only in taking a nullable
    /// workflow Guid as its first field.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddActivityByIdCommandRequest))]
    public class AddActivityByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to AddActivityById.
        /// </summary>
        private CommandName _command = CommandName.AddActivityById;

        public Guid? WorkflowId;
        public Guid? SpecifiedGuid;
        public Guid? PositiveNextActivity;
        public Guid? NegativeNextActivity;
        public Int16 RetryCount;
        public Guid DefinitionID;
        public string ActivityParameters;
        public string RoutingExpression;
        public Guid? BreakoutWorkflowId;
        public string MetaData;

        public AddActivityByIdCommandRequest(Guid? workflowId, Guid? specifiedGuid, Guid? positiveNextActivity, Guid? negativeNextActivity, Int16 retryCount, Guid definitionID, string activityParameters, string routingExpression, Guid? breakoutWorkflowId, string metaData)
        {
            WorkflowId = workflowId;
            SpecifiedGuid = specifiedGuid;
            PositiveNextActivity = positiveNextActivity;
            NegativeNextActivity = negativeNextActivity;
            RetryCount = retryCount;
            DefinitionID = definitionID;
            ActivityParameters = activityParameters;
            RoutingExpression = routingExpression;
            BreakoutWorkflowId = breakoutWorkflowId;
            MetaData = metaData;
        }
    }

    /// <summary>
    /// Holds the arguments of a GetActivityByObject command: the workflow object plus an optional
    /// name and an optional id for the activity.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetActivityByObjectCommandRequest))]
    public class GetActivityByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to GetActivityByObject.
        /// </summary>
        private CommandName _command = CommandName.GetActivityByObject;

        public Capture.Core.Data.Api.Configuration.ActivityProcess Workflow;
        public String Name;
        public Guid? Id;

        public GetActivityByObjectCommandRequest(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, string name, Guid? id)
        {
            Workflow = workflow;
            Name = name;
            Id = id;
        }
    }

    /// <summary>
    /// Id-based form of the get request, naming the workflow by a nullable Guid.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetActivityByIdCommandRequest))]
    public class GetActivityByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to GetActivityById.
        /// </summary>
        private CommandName _command = CommandName.GetActivityById;

        public Guid? WorkflowId;
        public String Name;
        public Guid? Id;

        public GetActivityByIdCommandRequest(Guid? workflowId, string name, Guid? id)
        {
            WorkflowId = workflowId;
            Name = name;
            Id = id;
        }
    }

    /// <summary>
    /// Holds the single Activity object of a SetActivityByObject command.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetActivityByObjectCommandRequest))]
    public class SetActivityByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to SetActivityByObject.
        /// </summary>
        private CommandName _command = CommandName.SetActivityByObject;

        public Capture.Core.Data.Api.Configuration.Activity Activity;

        public SetActivityByObjectCommandRequest(Capture.Core.Data.Api.Configuration.Activity activity)
        {
            Activity = activity;
        }
    }

    /// <summary>
    /// Holds the arguments of a SetActivityById command; unlike the add requests, RetryCount and
    /// DefinitionID are nullable here, so each setting can be left null.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetActivityByIdCommandRequest))]
    public class SetActivityByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to SetActivityById.
        /// </summary>
        private CommandName _command = CommandName.SetActivityById;

        public Guid? ActivityId;
        public Guid? PositiveNextActivity;
        public Guid? NegativeNextActivity;
        public Guid? DefinitionID;
        public Int16? RetryCount;
        public string MetaData;
        public string ActivityParameters;
        public string RoutingExpression;

        /// <summary>
        /// Parameter order differs from the add constructors: definitionID comes before retryCount,
        /// and metaData before activityParameters and routingExpression, so a call copied from an
        /// add request must be reordered.
        /// </summary>
        public SetActivityByIdCommandRequest(Guid? activityId, Guid? positiveNextActivity, Guid? negativeNextActivity, Guid? definitionID, Int16? retryCount, string metaData, string activityParameters, string routingExpression)
        {
            ActivityId = activityId;
            PositiveNextActivity = positiveNextActivity;
            NegativeNextActivity = negativeNextActivity;
            DefinitionID = definitionID;
            RetryCount = retryCount;
            MetaData = metaData;
            ActivityParameters = activityParameters;
            RoutingExpression = routingExpression;
        }
    }

    /// <summary>
    /// Holds the single Activity object of a RemoveActivityByObject command.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveActivityByObjectCommandRequest))]
    public class RemoveActivityByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to RemoveActivityByObject.
        /// </summary>
        private CommandName _command = CommandName.RemoveActivityByObject;

        public Capture.Core.Data.Api.Configuration.Activity Activity;

        public RemoveActivityByObjectCommandRequest(Capture.Core.Data.Api.Configuration.Activity activity)
        {
            Activity = activity;
        }
    }

    /// <summary>
    /// Id-based form of the remove request, carrying only a nullable activity Guid.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveActivityByIdCommandRequest))]
    public class RemoveActivityByIdCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to RemoveActivityById.
        /// </summary>
        private CommandName _command = CommandName.RemoveActivityById;

        public Guid? ActivityId;

        public RemoveActivityByIdCommandRequest(Guid? activityId)
        {
            ActivityId = activityId;
        }
    }

    /// <summary>
    /// Holds the arguments of an AddJobScheduleIntervalByObject command: the JobSchedule object,
    /// the interval and an optional id.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddJobScheduleIntervalByObjectCommandRequest))]
    public class AddJobScheduleIntervalByObjectCommandRequest : ICommandRequest
    {
        CommandName ICommandRequest.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Preset to AddJobScheduleIntervalByObject.
        /// </summary>
        private CommandName _command = CommandName.AddJobScheduleIntervalByObject;

        public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;
        /// <summary>
        /// A non-nullable TimeSpan, so it always holds a value; TimeSpan allows zero and negative
        /// durations and nothing here rejects them.
        /// </summary>
        public System.TimeSpan Interval;
        public Guid? SpecifiedId;

        /// <summary>
        /// Stores the three arguments unchanged; a null specifiedId is kept as null.
        /// </summary>
        public AddJobScheduleIntervalByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule, System.TimeSpan interval, Guid? specifiedId)
        {
            JobSchedule = jobSchedule;
            Interval = interval;
            SpecifiedId = specifiedId;
        }
    }
}
