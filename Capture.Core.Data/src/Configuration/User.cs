using Capture.Core.Data.Contracts.Configuration;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// A user of the Cluster (OutputRater PowerShell).
    /// </summary>
    [DataContract]
    [KnownType(typeof(User))]
    public class User : IUser
    {
        /// <summary>
        /// The User ID
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// The User name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Instntiation with IUser
        /// </summary>
        /// <param name="user">The IUser</param>
        public User(IUser user) : this(user.ID, user.Name)
        {
        }

        /// <summary>
        /// Instantiation without Content(OK for deserialization)
        /// </summary>
        /// <param name="id">The User ID</param>
        /// <param name="name">The User Name</param>
        public User(int id, string name)
        {
            // Values are stored as given, so any ID (zero or negative included) and a null or
            // empty name are accepted. The IUser overload copies only these two members.
            ID = id;
            Name = name;
        }
    }
}
