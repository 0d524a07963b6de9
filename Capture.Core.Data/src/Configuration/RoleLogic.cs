/*
 * Creates, lists, updates and deletes the roles of a cluster as API methods marked for PowerShell
 * and REST. Each method unwraps its ApiParameter arguments through GenerateApiHelper and checks
 * them. It then changes both the database and the cluster's in-memory Roles collection, and
 * returns an ApiReturn that holds either a payload or errors. Exceptions inside a method are
 * caught and added to that ApiReturn instead of propagating, so callers must inspect the returned
 * errors rather than catch anything.
 */
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Utility;
using System;
using System.Linq;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// Contains the logic for the Role object: a kind of work that workers take on, with its default threads and polling.
    /// </summary>
    [GenerateApi(ApiTarget.PowerShell, ApiTarget.Rest)]
    public class RoleLogic
    {
        /// <summary>
        /// A missing cluster and a blank name are both recorded before returning, so the caller
        /// sees every input error in one reply.
        /// </summary>
        [ApiMethod(Verb = "Add", Noun = "Role")]
        public static ApiReturn<Api.Configuration.Role> Add([SessionInject] ApiParameter<ICluster> cluster, ApiParameter<int?> defaultWorkflowThreads,
            ApiParameter<int?> defaultPollingInterval, [Required] ApiParameter<string> name, ApiParameter<int?> defaultJobThreads)
        {
            var ret = new ApiReturn<Api.Configuration.Role>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name);

                if (clusterPtr == null)
                {
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (string.IsNullOrWhiteSpace(namePtr))
                {
                    ret.AddError(new ArgumentException("A Role requires a name."));
                }
                if (ret.HasErrors())
                {
                    return ret;
                }

                // Arguments follow the constructor's order, not this method's: name, workflow
                // threads, job threads, polling interval, whereas the method takes workflow
                // threads, polling interval, name, job threads.
                var role = new Role(clusterPtr.CoreDB, namePtr, GenerateApiHelper.GetApiParameterValue(defaultWorkflowThreads),
                    GenerateApiHelper.GetApiParameterValue(defaultJobThreads), GenerateApiHelper.GetApiParameterValue(defaultPollingInterval));
                // The database insert runs before the role joins clusterPtr.Roles, so a failed
                // insert leaves the in-memory list untouched and comes back as an error.
                role.AddToDB();
                clusterPtr.Roles.Add(role);
                ret.Payload = role;
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        /// <summary>
        /// Both filters are optional and combined with AND: a null id or a blank name matches every
        /// role. Names compare case-insensitively, so name "scanner" returns a role named
        /// "Scanner". No match gives an empty array, not an error.
        /// </summary>
        [ApiMethod(Verb = "Get", Noun = "Role"), DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.Configuration.Role[]> Get([SessionInject] ApiParameter<ICluster> cluster, ApiParameter<Guid?> id = null, ApiParameter<string> name = null)
        {
            var ret = new ApiReturn<Api.Configuration.Role[]>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var idPtr = GenerateApiHelper.GetApiParameterValue(id);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name);

                if (clusterPtr == null)
                {
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                    // Returns at once because the query below would dereference the missing
                    // cluster.
                    return ret;
                }

                ret.Payload = clusterPtr.Roles
                    .Where(r => (idPtr == null || r.ID == idPtr) &&
                                (string.IsNullOrWhiteSpace(namePtr) || string.Equals(r.Name, namePtr, StringComparison.OrdinalIgnoreCase)))
                    .Select(r => new Api.Configuration.Role(r))
                    .ToArray();
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        /// <summary>
        /// Finds the stored role by the incoming Id, so Name itself can be changed; all four
        /// settable properties are overwritten from the passed object.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "Role")]
        public static ApiReturn<Api.Configuration.Role> Set([SessionInject] ApiParameter<ICluster> cluster, [Required, Pipeline] ApiParameter<Api.Configuration.Role> role)
        {
            var ret = new ApiReturn<Api.Configuration.Role>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var rolePtr = GenerateApiHelper.GetApiParameterValue(role);

                if (clusterPtr == null)
                {
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (rolePtr == null || string.IsNullOrWhiteSpace(rolePtr.Name))
                {
                    ret.AddError(new ArgumentException("Invalid Role object. Please pass a valid Role object."));
                }
                if (ret.HasErrors())
                {
                    return ret;
                }

                // SingleOrDefault throws if two roles share the Id, and the as-cast yields null
                // for an entry that is not a Role; both cases end as an error in ret.
                var roleLocal = clusterPtr.Roles.SingleOrDefault(r => r.ID == rolePtr.Id) as Role;
                if (roleLocal == null)
                {
                    throw new Exception($"Role not found for Id: {rolePtr.Id}");
                }

                roleLocal.SetProperty(nameof(roleLocal.Name), rolePtr.Name);
                roleLocal.SetProperty(nameof(roleLocal.DefaultActivityProcessThreads), rolePtr.DefaultActivityProcessThreads);
                roleLocal.SetProperty(nameof(roleLocal.DefaultJobThreads), rolePtr.DefaultJobThreads);
                roleLocal.SetProperty(nameof(roleLocal.DefaultPollInterval), rolePtr.DefaultPollInterval);
                // The in-memory role is changed before the database write, so if UpdateInDB
                // throws, the cluster's copy already holds the new values while the error is
                // returned.
                roleLocal.UpdateInDB();
                ret.Payload = roleLocal;
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        /// <summary>
        /// Unlike Set, it checks neither argument for null; a null cluster or role raises an
        /// exception that the catch turns into an error.
        /// </summary>
        [ApiMethod(Verb = "Remove", Noun = "Role")]
        public static ApiReturn Remove([SessionInject] ApiParameter<ICluster> cluster, [Required, Pipeline] ApiParameter<Api.Configuration.Role> role)
        {
            var ret = new ApiReturn();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var rolePtr = GenerateApiHelper.GetApiParameterValue(role);

                var roleLocal = clusterPtr.Roles.SingleOrDefault(r => r.ID == rolePtr.Id) as Role;
                if (roleLocal == null)
                {
                    throw new Exception($"Role not found for Id: {rolePtr.Id}");
                }

                // Deletes from the database first; if that throws, the role stays in
                // clusterPtr.Roles.
                roleLocal.RemoveFromDB();
                clusterPtr.Roles.Remove(roleLocal);
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }
    }
}
