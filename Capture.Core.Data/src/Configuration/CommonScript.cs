/*
 * Holds one common script record (its base id, name, script text, worker id and active flag),
 * marked for data-contract serialization and mapped as management properties of the
 * "Common_Scripts" management class. Two constructors fill it: one from raw values with an open
 * database handle, one by copying another script.
 */
using System;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration
{
    [ManagementClass("Common_Scripts", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(CommonScript))]
    [Serializable()]
    public class CommonScript : ManagementObject<Guid>, ICommonScript
    {
        [ManagementProperty()]
        [DataMember]
        public Guid BaseId { get; set; }

        [ManagementProperty()]
        [DataMember]
        public string Name { get; set; }

        [ManagementProperty()]
        [DataMember]
        public string ScriptBlock { get; set; }

        [ManagementProperty()]
        [DataMember]
        public int WorkerId { get; set; }

        [ManagementProperty()]
        [DataMember]
        public bool Active { get; set; }

        public CommonScript(ICoreDB coreDb, Guid? id, Guid? baseId, string name, string scriptBlock, int workerId, bool active)
        {
            // A null id gets a fresh Guid, so every new script has an identity before BaseId is
            // resolved.
            ID = (id != null) ? id.GetValueOrDefault() : Guid.NewGuid();
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            // This must run after ID is set, because a missing baseId falls back to ID. For
            // example, id and baseId both null give ID and BaseId the same new Guid, so the script
            // is its own base.
            BaseId = baseId ?? ID;
            Name = name;
            ScriptBlock = scriptBlock;
            WorkerId = workerId;
            Active = active;
        }

        public CommonScript(ICommonScript commonScript)
        {
            // The argument must really be a ManagementObject<Guid>; any other ICommonScript
            // implementation makes this cast throw InvalidCastException.
            ManagementDb = new ManagementDB(((ManagementObject<Guid>)commonScript).ManagementDb);
            ID = commonScript.ID;
            BaseId = commonScript.BaseId;
            Name = commonScript.Name;
            ScriptBlock = commonScript.ScriptBlock;
            WorkerId = commonScript.WorkerId;
            Active = commonScript.Active;
        }
    }
}
