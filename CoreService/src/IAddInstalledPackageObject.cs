using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Add installed package object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddInstalledPackageObjectCommandRequest))]
    public class AddInstalledPackageObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The path of the installed package.  Service will determine how to retrieve the package.
        /// </summary>
        public string InstalledPath;
        /// <summary>
        /// The unique identifier of the worker.
        /// </summary>
        public int WorkerID;
        /// <summary>
        /// Only this initial tag sets the type apart from AddInstalledPackageIdCommandRequest. Both
        /// carry the same InstalledPath and WorkerID fields.
        /// </summary>
        private CommandName _command = CommandName.AddInstalledPackageObject;

        /// <summary>
        /// This can only be reached through ICommandRequest. Setting it changes which command the
        /// request reports.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Add installed package object command request.
        /// </summary>
        /// <param name="installedPath">The path of the installed package.  Service will determine how to retrieve the package.</param>
        /// <param name="workerID">The unique identifier of the worker.</param>
        public AddInstalledPackageObjectCommandRequest(string installedPath, int workerID)
        {
            // Both values are stored as passed, and a null or empty path is not rejected here.
            InstalledPath = installedPath;
            WorkerID = workerID;
        }


    }
}
