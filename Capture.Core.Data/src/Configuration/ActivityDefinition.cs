/*
 * Holds one activity definition as a management record and keeps its declared parameters in two
 * forms, as a list of ParameterBase objects and as an XML string. The ParameterDefinition property
 * links the two: reading it serializes ParameterList, and setting it parses XML back into
 * ParameterList. Every instance shares one XmlSerializer, built lazily on first use, which
 * registers each class in the executing assembly that derives from ParameterBase. The constructors
 * copy from another definition, copy from an API object plus a cluster, or take raw values plus a
 * core database; the core database is cast to Sql to read its connection string.
 */
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.Serialization;
using Capture.Core.Data.Api.Configuration;
using ActivityDefinitionApi = Capture.Core.Data.Api.Configuration.ActivityDefinition;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts;
using System.Linq.Expressions;

namespace Capture.Core.Data.Configuration
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(ActivityDefinition))]
    [ManagementClass("ActivityDefinitions", true)]
    public class ActivityDefinition : ManagementObject<Guid>, IActivityDefinition
    {
        /// <summary>
        /// Shared by all instances and null until the Serializer getter first runs.
        /// </summary>
        private static XmlSerializer _serializer = null;
        /// <summary>
        /// Guards the one-time construction of _serializer.
        /// </summary>
        private static object _serializerLock = new object();

        /// <summary>
        /// The outer null check skips the lock once the serializer exists, and the inner check
        /// stops a thread that waited on the lock from building a second serializer.
        /// </summary>
        private XmlSerializer Serializer
        {
            get
            {
                if (_serializer == null)
                {
                    lock (_serializerLock)
                    {
                        if (_serializer == null)
                        {
                            // The extra types let the serializer write and read subclasses held in
                            // a List of ParameterBase, but only subclasses found in the executing
                            // assembly are registered.
                            _serializer = new XmlSerializer(typeof(List<ParameterBase>), GetTypesFromBase(typeof(ParameterBase)));
                        }
                    }
                }
                return _serializer;
            }
        }

        /// <summary>
        /// Starts as an empty list, but any constructor given a blank parameter definition replaces
        /// it with null.
        /// </summary>
        private List<ParameterBase> _parameterList = new List<ParameterBase>();
        /// <summary>
        /// The API constructor appends to this initial list, while the copy constructor replaces it
        /// with the source's list.
        /// </summary>
        private List<IManualQueueColumn> _manualQueueColumns = new List<IManualQueueColumn>();

        public ActivityDefinition(IActivityDefinition activityDefinition)
        {
            ManagementDb = new ManagementDB(activityDefinition.ManagementDb);
            this.DefinitionBaseId = activityDefinition.DefinitionBaseId;
            this.RoleID = activityDefinition.RoleID;
            this.Version = activityDefinition.Version;
            this.Name = activityDefinition.Name;
            this.ActivityScope = activityDefinition.ActivityScope;
            // The setter already fills ParameterList; the next line reads the property back, which
            // serializes that list to XML and parses it again into a new list with the same
            // content.
            this.ParameterDefinition = activityDefinition.ParameterDefinition;
            this.ParameterList = SetParameters(this.ParameterDefinition);
            this.ScriptBlock = activityDefinition.ScriptBlock;
            this.ActivityType = activityDefinition.ActivityType;
            this.Active = activityDefinition.Active;
            this.Category = activityDefinition.Category;
            this.ID = activityDefinition.ID;
            // The list reference is assigned, not its entries, so adding a column to one
            // definition also adds it to the other.
            this.ManualQueueColumns = activityDefinition.ManualQueueColumns;
            this.InitScript = activityDefinition.InitScript;
            this.UseLegacy = activityDefinition.UseLegacy;
        }

        public ActivityDefinition(ICluster cluster, ActivityDefinitionApi activityDefinitionApi)
        {
            ManagementDb = new ManagementDB(cluster);
            this.DefinitionBaseId = activityDefinitionApi.DefinitionBaseId;
            this.RoleID = activityDefinitionApi.RoleID;
            this.Version = activityDefinitionApi.Version;
            this.Name = activityDefinitionApi.Name;
            this.ActivityScope = activityDefinitionApi.ActivityScope;
            this.ParameterDefinition = activityDefinitionApi.ParameterDefinition;
            this.ParameterList = SetParameters(this.ParameterDefinition);
            this.ScriptBlock = activityDefinitionApi.ScriptBlock;
            this.ActivityType = activityDefinitionApi.ActivityType;
            this.Active = activityDefinitionApi.Active;
            this.Category = activityDefinitionApi.Category;
            this.ID = activityDefinitionApi.Id;
            // Each API column is wrapped in a new ManualQueueColumn and added to the list created
            // by the field initializer.
            foreach (var c in activityDefinitionApi.ManualQueueColumns)
            {
                ManualQueueColumns.Add(new ManualQueueColumn(c));
            }
            this.InitScript = activityDefinitionApi.InitScript;
            this.UseLegacy = activityDefinitionApi.UseLegacy;
        }

        public ActivityDefinition(ICoreDB coreDb, Guid? definitionBaseId, Guid roleId, int version, string name, ActivityScope scope, string parameterDefinition, string scriptBlock, ActivityType activityType, bool active, string category, string initScript, Guid? specifiedId = null, bool useLegacy = false)
        {
            // The cast throws InvalidCastException if coreDb is not a Sql instance.
            ManagementDb = new ManagementDB(((Sql)coreDb).ConnectionString);
            this.ID = specifiedId == null ? Guid.NewGuid() : specifiedId.Value;
            // If specifiedId is G and definitionBaseId is null, both ID and DefinitionBaseId
            // become G; if neither is given, they get two different new GUIDs.
            this.DefinitionBaseId = definitionBaseId != null ? definitionBaseId.Value : (specifiedId == null ? System.Guid.NewGuid() : specifiedId.Value);
            this.RoleID = roleId;
            this.Version = version;
            this.Name = name;
            this.ActivityScope = scope;
            this.ParameterDefinition = parameterDefinition;
            this.ParameterList = SetParameters(this.ParameterDefinition);
            this.ScriptBlock = scriptBlock;
            this.ActivityType = activityType;
            this.Active = active;
            this.Category = category;
            this.InitScript = initScript;
            this.UseLegacy = useLegacy;
        }

        public ActivityDefinition(ICoreDB coreDb, Guid? definitionBaseId, Guid roleId, int version, string name, ActivityScope scope, List<ParameterBase> parameter, string scriptBlock, ActivityType activityType, bool active, string category, string initScript, Guid? specifiedId = null, bool useLegacy = false)
        {
            // Same identity rules as the constructor above; only the way parameters are given
            // differs.
            ManagementDb = new ManagementDB(((Sql)coreDb).ConnectionString);
            this.ID = specifiedId == null ? Guid.NewGuid() : specifiedId.Value;
            this.DefinitionBaseId = definitionBaseId != null ? definitionBaseId.Value : (specifiedId == null ? System.Guid.NewGuid() : specifiedId.Value);
            this.RoleID = roleId;
            this.Version = version;
            this.Name = name;
            this.ActivityScope = scope;
            // The list is stored here, but the next line assigns XML built from it to
            // ParameterDefinition, whose setter parses that XML into a fresh list that replaces
            // this one; an empty list therefore leaves ParameterList null.
            this.ParameterList = parameter;
            this.ParameterDefinition = GetParametersString(parameter);
            this.ScriptBlock = scriptBlock;
            this.ActivityType = activityType;
            this.Active = active;
            this.Category = category;
            this.InitScript = initScript;
            this.UseLegacy = useLegacy;
        }

        /// <summary>
        /// No identifiers are generated here, and category comes before active in this parameter
        /// list, unlike the other value constructors.
        /// </summary>
        public ActivityDefinition(ICoreDB coreDb, Guid id, Guid definitionBaseId, Guid roleId, int version, string name, ActivityScope scope, string parameterDefinition, string scriptBlock, ActivityType activityType, string category, bool active, string initScript, bool useLegacy = false)
        {
            ManagementDb = new ManagementDB(((Sql)coreDb).ConnectionString);

            this.DefinitionBaseId = definitionBaseId;
            this.RoleID = roleId;
            this.Version = version;
            this.Name = name;
            this.ActivityScope = scope;
            this.ParameterDefinition = parameterDefinition;
            // Parses the same XML that the ParameterDefinition setter above has already parsed.
            this.ParameterList = SetParameters(parameterDefinition);
            this.ScriptBlock = scriptBlock;
            this.ActivityType = activityType;
            this.Active = active;
            this.ID = id;
            this.Category = category;
            this.InitScript = initScript;
            this.UseLegacy = useLegacy;
        }

        [ManagementProperty, DataMember]
        public Guid DefinitionBaseId { get; set; }

        [ManagementProperty, DataMember]
        public Guid RoleID { get; set; }

        [ManagementProperty, DataMember]
        public int Version { get; set; }

        [ManagementProperty, DataMember]
        public string Name { get; set; }

        [ManagementProperty, DataMember]
        public ActivityScope ActivityScope { get; set; }

        /// <summary>
        /// Has no field of its own; the value lives only in ParameterList.
        /// </summary>
        [ManagementProperty, DataMember]
        public string ParameterDefinition 
        {
            get
            {
                // Rebuilt on every read, so callers that read it repeatedly pay for serialization
                // each time.
                return GetParametersString();
            }
            set
            {
                // A null or whitespace value sets ParameterList to null, not to an empty list.
                ParameterList = SetParameters(value);
            }
        }

        [DataMember]
        public List<ParameterBase> ParameterList
        {
            get
            {
                // Returns the live list, so changes made through it show up in the next
                // ParameterDefinition read.
                return _parameterList;
            }
            set
            {
                _parameterList = value;
            }
        }

        [ManagementProperty, DataMember]
        public string ScriptBlock { get; set; }

        [ManagementProperty, DataMember]
        public ActivityType ActivityType { get; set; }

        [ManagementProperty, DataMember]
        public bool Active { get; set; }

        [ManagementProperty, DataMember]
        public string Category { get; set; }

        [ManagementProperty, DataMember]
        public string InitScript { get; set; }

        [ManagementProperty, DataMember]
        public bool UseLegacy { get; set; }

        [DataMember]
        public List<IManualQueueColumn> ManualQueueColumns 
        {
            get
            {
                // Returns the live list, so callers can add columns in place.
                return _manualQueueColumns;
            }
            set
            {
                _manualQueueColumns = value;
            }
        }

        /// <summary>
        /// Gets the XML format of the declared parameters.
        /// </summary>
        /// <returns></returns>
        public string GetParametersString()
        {
            // The XML is built in memory and returned as one string.
            StringBuilder sb = new StringBuilder();
            using (TextWriter tw = new StringWriter(sb))
            {
                // Returning inside the using block still disposes the writer; an empty list yields
                // an empty string, and SetParameters turns that back into null, not an empty list.
                if (ParameterList == null || ParameterList.Count() == 0)
                {
                    return String.Empty;
                }
                Serializer.Serialize(tw, ParameterList);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the XML format of the declared parameters.
        /// </summary>
        /// <returns></returns>
        public string GetParametersString(List<ParameterBase> parameters)
        {
            // Serializes the list it is given and does not use this instance's ParameterList; only
            // the shared serializer is involved.
            StringBuilder sb = new StringBuilder();
            using (TextWriter tw = new StringWriter(sb))
            {
                if (parameters == null || parameters.Count() == 0)
                {
                    return String.Empty;
                }
                Serializer.Serialize(tw, parameters);
            }
            return sb.ToString();
        }

        private List<ParameterBase> SetParameters(string value)
        {
            // An empty or whitespace-only definition means no parameters at all.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            using (StringReader reader = new StringReader(value))
            {
                // Text that is not XML, or XML whose root is not the serialized list type, makes
                // Deserialize throw InvalidOperationException.
                return (List<ParameterBase>)Serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Gets types from the executing assembly which are derived from the <paramref name="type"/> variable.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private static Type[] GetTypesFromBase(Type type)
        {
            // Only the assembly that contains this code is scanned.
            Assembly asm = Assembly.GetExecutingAssembly();
            // IsClass also admits abstract classes; open generic type definitions are left out,
            // and ParameterBase itself is never included because ContainsBaseType starts from the
            // base type.
            IEnumerable<Type> assignableTypes = asm.GetTypes().Where(t => t.IsClass && ContainsBaseType(t, type) && !t.IsGenericTypeDefinition);
            return assignableTypes.ToArray();
        }

        private static bool ContainsBaseType(Type t, Type type)
        {
            // Walks up the chain until object, whose BaseType is null. For a class C deriving from
            // B, which derives from ParameterBase, the match is found on the second step.
            for (Type bt = t.BaseType; bt != null; bt = bt.BaseType)
            {
                // Compares exact types only, so an interface the class implements never counts as
                // a match.
                if (bt.Equals(type))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
