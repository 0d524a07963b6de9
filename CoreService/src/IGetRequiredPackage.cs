/*
 * Holds only a command name, set to GetRequiredPackage by default. It has no criteria fields, so
 * the name is the only thing the request carries.
 */
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Get required package.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetRequiredPackageCommandRequest))]
    public class GetRequiredPackageCommandRequest : ICommandRequest
    {
        private CommandName _command = CommandName.GetRequiredPackage;

        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            // Setting through the interface replaces the default, so the stored name need not
            // match this class.
            set
            {
                _command = value;
            }
        }
    }
}
