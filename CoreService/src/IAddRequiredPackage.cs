using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Add required package.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddRequiredPackageCommandRequest))]
    public class AddRequiredPackageCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The path of the required package including compression method.
        /// </summary>
        public string Path;
        /// <summary>
        /// The version of the required package.
        /// </summary>
        public string Version;
        /// <summary>
        /// The name of the required package.
        /// </summary>
        public string Name;
        /// <summary>
        /// The initializer sets the tag before the constructor runs. Because the type is
        /// [Serializable], the tag is serialized with the other fields.
        /// </summary>
        private CommandName _command = CommandName.AddRequiredPackage;

        /// <summary>
        /// This can only be reached through ICommandRequest. Setting it changes the reported
        /// command.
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
        /// Constructor for Add required package command request.
        /// </summary>
        /// <param name="path">The path of the required package including compression method.</param>
        /// <param name="version">The version of the required package.</param>
        /// <param name="name">The name of the required package.</param>
        public AddRequiredPackageCommandRequest(string path, string version, string name)
        {
            // Version is kept as a plain string, so no version format is checked or normalized
            // here. The path is not checked either.
            Path = path;
            Version = version;
            Name = name;
        }


    }
}
