/*
 * Provides reflection-driven persistence for management objects. Attributes mark the SQL table,
 * its auto-increment flag and which properties map to columns. ManagementObject<IDType> gathers
 * the marked properties into ManagementParameter values, which an IManagementDB turns into insert,
 * update or delete scripts. ManagementDb must be set before AddToDB, UpdateInDB or RemoveFromDB is
 * called, and the runtime class must carry ManagementClass before TableName or SqlAutoIncrement is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Access;

namespace Capture.Core.Data.Contracts.Management
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ManagementClass : Attribute
    {
        public string SQLTableName;
        public bool SqlAutoIncrement;

        public ManagementClass(string sqlTableName, bool sqlAutoIncrement)
        {
            SQLTableName = sqlTableName;
            SqlAutoIncrement = sqlAutoIncrement;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ManagementGeneratedProperty : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ManagementIdentityProperty : Attribute
    {
    }

    [DataContract(IsReference = true)]
    [KnownType(typeof(ManagementObject<int>))]
    [KnownType(typeof(ManagementObject<Guid>))]
    public class ManagementObject<IDType> : IManagementObject<IDType>
    {
        public IManagementDB ManagementDb { get; set; }

        [ManagementProperty(ManagementPropertyType.SQLIdentity)]
        [DataMember]
        public IDType ID { get; set; }

        public IDType AddToDB()
        {
            try
            {
                IDType id = ManagementDb.AlterObject(this, ManagementAction.Insert);
                // The ID is kept when AlterObject returns the IDType default, such as 0 for int,
                // so an id already on the object survives an insert that reports none.
                if (!id.Equals(default(IDType)))
                    ID = id;
            }
            catch (Exception exc)
            {
                // A failure whose message contains MachineName_ServiceName is replaced by an
                // Exception with a readable message; any other failure is rethrown by the bare
                // throw, which keeps its original stack trace.
                if (exc.Message.IndexOf("MachineName_ServiceName") > -1)
                {
                    throw new Exception("A service of that name already exists for that machine, or servicename was not specified.");
                }
                throw;
            }
            return ID;
        }

        public void UpdateInDB()
        {
            ManagementDb.AlterObject(this, ManagementAction.Update);
        }

        public void RemoveFromDB()
        {
            ManagementDb.AlterObject(this, ManagementAction.Delete);
        }

        /// <summary>
        /// Must stay public, because SetProperty finds it by name through GetType().GetMethod,
        /// which searches only public members.
        /// </summary>
        public T Cast<T>(object o)
        {
            return (T) o;
        }

        /// <summary>
        /// Returns at once for a null value. Otherwise it closes Cast over the named property's
        /// type and invokes it. An unknown propertyName makes GetProperty return null and the call
        /// throw. A mismatched type, such as a boxed int set on a long property, fails the unboxing
        /// cast, and the failure surfaces wrapped in a TargetInvocationException.
        /// </summary>
        public void SetProperty(string propertyName, object value)
        {
            if (value == null) return;

            var method = GetType().GetMethod("Cast").MakeGenericMethod(GetType().GetProperty(propertyName).PropertyType);

            var arglist = new object[] {value};

            var castedValue = method.Invoke(this, arglist);

            var type = GetType().GetProperty(propertyName).PropertyType;

            GetType().GetProperty(propertyName).SetValue(this, castedValue);
        }

        public string ObjectType => GetType().Name;

        /// <summary>
        /// Reads the first ManagementClass declared directly on the runtime type, because inherit
        /// is false; a type without one makes the [0] index throw.
        /// </summary>
        public string TableName => ((ManagementClass) GetType().GetCustomAttributes(typeof(ManagementClass), false)[0]).SQLTableName;

        public bool SqlAutoIncrement => ((ManagementClass) GetType().GetCustomAttributes(typeof(ManagementClass), false)[0]).SqlAutoIncrement;

        /// <summary>
        /// Rebuilt on every read by reflecting over public and non-public instance properties. Only
        /// properties marked ManagementProperty are included, each with its current value and the
        /// attribute's Type. The order follows GetProperties, which does not guarantee any order.
        /// </summary>
        public ManagementParameter[] Parameters
        {
            get
            {
                var paramList = new List<ManagementParameter>();
                foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (property.GetCustomAttributes(typeof(ManagementProperty), false).Any())
                        paramList.Add(new ManagementParameter(property.Name, property.GetValue(this), property.GetCustomAttributes<ManagementProperty>(false).First().Type));
                }

                return paramList.ToArray();
            }
        }
    }

    public class ManagementParameter
    {
        public string Key;
        public object Value;
        public ManagementPropertyType Type;

        public ManagementParameter()
        {
        }

        public ManagementParameter(string key, object value, ManagementPropertyType type)
        {
            Key = key;
            Value = value;
            Type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ManagementParentObject : Attribute
    {
    }

    /// <summary>
    /// When built with the parameterless constructor, Type keeps its enum default value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManagementProperty : Attribute
    {
        public ManagementPropertyType Type;

        public ManagementProperty()
        {
        }

        public ManagementProperty(ManagementPropertyType type)
        {
            Type = type;
        }
    }
}
