/*
 * Holds one job script record mapped to the "Jobs_JobScripts" management class. Its typed
 * parameters are kept in ParameterList and also exposed as an XML string, ParameterDefinition.
 * Both directions use one process-wide XmlSerializer, built lazily, that knows every class in this
 * assembly derived from ParameterBase. Reading ParameterDefinition serializes the list, and
 * setting it parses the XML into a new list. The constructors copy an existing script, adapt an
 * API job script, or create a script from values, with missing ids defaulting to the new ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Jobs
{
    [ManagementClass("Jobs_JobScripts", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(JobScript))]
    public class JobScript : ManagementObject<Guid>, IJobScript
    {
        /// <summary>
        /// Cached for the whole process and shared by all instances, so the type scan and
        /// serializer setup run once.
        /// </summary>
        private static XmlSerializer _serializer = null;

        private static object _serializerLock = new Object();
        private XmlSerializer Serializer
        {
            get
            {
                // Double-checked locking. The outer test skips the lock once the serializer
                // exists, and the inner test stops a second thread from building another one after
                // waiting on the lock.
                if (_serializer == null)
                {
                    lock (_serializerLock)
                    {
                        if (_serializer == null)
                        {
                            // Passing the derived parameter types as extra types lets the list
                            // hold and round-trip any ParameterBase subclass found in this
                            // assembly.
                            _serializer = new XmlSerializer(typeof(List<ParameterBase>),
                                GetTypesFromBase(typeof(ParameterBase)));
                        }
                    }
                }

                return _serializer;
            }
        }

        /// <summary>
        /// BaseId and OriginalId are management properties but not DataMembers, so data-contract
        /// serialization leaves them out.
        /// </summary>
        [ManagementProperty]
        public Guid BaseId { get; set; }

        [ManagementProperty]
        public Guid OriginalId { get; set; }

        /// <summary>
        /// Has no backing field. The getter serializes ParameterList every time, and the setter
        /// replaces ParameterList, with null when the value is null or whitespace.
        /// </summary>
        [ManagementProperty]
        [DataMember]
        public string ParameterDefinition
        {
            get { return GetParametersString(); }
            set { ParameterList = SetParameters(value); }
        }

        /// <summary>
        /// Starts as an empty list but can become null after a blank ParameterDefinition is set.
        /// The serialization helpers treat null and empty the same way.
        /// </summary>
        private List<ParameterBase> _parameterList = new List<ParameterBase>();

        [DataMember]
        public List<ParameterBase> ParameterList
        {
            get { return _parameterList; }
            set { _parameterList = value; }
        }

        [ManagementProperty]
        [DataMember]
        public bool IsChildScript { get; set; }

        [ManagementProperty]
        [DataMember]
        public bool UseLegacy { get; set; }

        [ManagementProperty]
        [DataMember]
        public string Name { get; set; }

        [ManagementProperty]
        [DataMember]
        public string DisplayName { get; set; }

        [ManagementProperty]
        [DataMember]
        public string Script { get; set; }

        [DataMember]
        [ManagementProperty]
        public JobScope JobScope { get; set; }

        [DataMember]
        [ManagementProperty]
        public JobType JobType { get; set; }

        [DataMember]
        [ManagementProperty]
        public int Version { get; set; }

        [DataMember]
        [ManagementProperty]
        public int CheckedOutUserId { get; set; }

        /// <summary>
        /// Neither a management property nor a data member, so it only survives the copy
        /// constructor.
        /// </summary>
        public string CheckedOutUserToken { get; set; }

        [DataMember]
        [ManagementProperty]
        public bool Deleted { get; set; }

        public JobScript(ICluster cluster)
        {
            ManagementDb = new ManagementDB(cluster);
        }

        public JobScript(IJobScript jobScript)
        {
            ID = jobScript.ID;
            OriginalId = jobScript.OriginalId;
            BaseId = jobScript.BaseId;
            ParameterDefinition = jobScript.ParameterDefinition;
            ParameterList = SetParameters(ParameterDefinition);
            // The new database handle is built from the source's connection string.
            ManagementDb = new ManagementDB(jobScript.ManagementDb.ConnectionString);
            Name = jobScript.Name;
            DisplayName = jobScript.DisplayName;
            Script = jobScript.Script;
            JobScope = jobScript.JobScope;
            JobType = jobScript.JobType;
            Version = jobScript.Version;
            CheckedOutUserId = jobScript.CheckedOutUserId;
            CheckedOutUserToken = jobScript.CheckedOutUserToken;
            Deleted = jobScript.Deleted;
            IsChildScript = jobScript.IsChildScript;
            UseLegacy = jobScript.UseLegacy;
        }

        /// <summary>
        /// Only the fields below are taken from the API object. DisplayName, Version, BaseId,
        /// OriginalId, CheckedOutUserId and Deleted keep their defaults.
        /// </summary>
        public JobScript(ICluster cluster, Api.Jobs.JobScript jobScriptApi)
        {
            ID = jobScriptApi.Id;
            ManagementDb = new ManagementDB(cluster);
            Name = jobScriptApi.Name;
            Script = jobScriptApi.Script;
            ParameterDefinition = jobScriptApi.ParameterDefinition;
            ParameterList = SetParameters(ParameterDefinition);
            JobScope = jobScriptApi.JobScope;
            JobType = jobScriptApi.JobType;
            IsChildScript = jobScriptApi.IsChildScript;
            UseLegacy = jobScriptApi.UseLegacy;
        }

        public JobScript(ICoreDB coreDb, string name, string displayName, string script, string parameterDefinition,
            JobType jobType, JobScope jobScope, int version, bool isChildScript = false, bool useLegacy = false, int checkedOutUserId = 0, bool deleted = false,
            Guid id = default(Guid), Guid originalId = default(Guid), Guid baseId = default(Guid))
        {
            // ID must be set first, because OriginalId and BaseId fall back to it. With every id
            // left at default, all three get the same new Guid.
            ID = (id == default(Guid)) ? Guid.NewGuid() : id;
            OriginalId = (originalId == default(Guid)) ? ID : originalId;
            BaseId = (baseId == default(Guid)) ? ID : baseId;
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            Name = name;
            DisplayName = displayName;
            Script = script;
            ParameterDefinition = parameterDefinition;
            ParameterList = SetParameters(ParameterDefinition);
            JobType = jobType;
            JobScope = jobScope;
            Version = version;
            CheckedOutUserId = checkedOutUserId;
            Deleted = deleted;
            IsChildScript = isChildScript;
            UseLegacy = useLegacy;
        }

        public JobScript(ICoreDB coreDb, string name, string displayName, string script, List<ParameterBase> parameters, JobType jobType, 
            JobScope jobScope, int version, bool isChildScript = false, bool useLegacy = false, int checkedOutUserId = 0, bool deleted = false,
            Guid id = default(Guid), Guid originalId = default(Guid), Guid baseId = default(Guid))
        {
            ID = (id == default(Guid)) ? Guid.NewGuid() : id;
            OriginalId = (originalId == default(Guid)) ? ID : originalId;
            BaseId = (baseId == default(Guid)) ? ID : baseId;
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            Name = name;
            DisplayName = displayName;
            Script = script;
            ParameterList = parameters;
            // Assigning the string goes through the setter, which parses it again and replaces
            // ParameterList. The stored list is therefore a freshly deserialized copy, not the
            // caller's instance. An empty parameters list yields an empty string and leaves
            // ParameterList null.
            ParameterDefinition = GetParametersString(ParameterList);
            JobType = jobType;
            JobScope = jobScope;
            Version = version;
            CheckedOutUserId = checkedOutUserId;
            Deleted = deleted;
            IsChildScript = isChildScript;
            UseLegacy = useLegacy;
        }

        public string GetParametersString()
        {
            // Null and empty lists both serialize to an empty string, which SetParameters maps
            // back to null.
            if (ParameterList == null || ParameterList.Count == 0)
            {
                return string.Empty;
            }

            var xmlOutput = new StringBuilder();
            using (TextWriter writer = new StringWriter(xmlOutput))
            {
                Serializer.Serialize(writer, ParameterList);
            }

            return xmlOutput.ToString();
        }

        /// <summary>
        /// Same as the overload above but for a supplied list, so a caller's list can be serialized
        /// without touching this instance's ParameterList.
        /// </summary>
        public string GetParametersString(List<ParameterBase> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }

            var xmlOutput = new StringBuilder();
            using (TextWriter writer = new StringWriter(xmlOutput))
            {
                Serializer.Serialize(writer, parameters);
            }

            return xmlOutput.ToString();
        }

        private List<ParameterBase> SetParameters(string value)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                // A blank definition means no parameters and gives null, not an empty list. XML
                // that doesn't match the serializer's types makes Deserialize throw.
                return null;
            }

            using (TextReader reader = new StringReader(value))
            {
                return (List<ParameterBase>)Serializer.Deserialize(reader);
            }
        }
        
        /// <summary>
        /// Only the executing assembly is scanned, so ParameterBase subclasses defined elsewhere
        /// are unknown to the serializer. Open generic class definitions are excluded.
        /// </summary>
        private static Type[] GetTypesFromBase(Type type)
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsClass && ContainsBaseType(t, type) && !t.IsGenericTypeDefinition).ToArray();
        }

        private static bool ContainsBaseType(Type t, Type type)
        {
            // The walk starts at the direct base type, so ParameterBase itself is not counted,
            // while subclasses at any depth are.
            for (var b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b == type)
                    return true;
            }

            return false;
        }
    }
}
