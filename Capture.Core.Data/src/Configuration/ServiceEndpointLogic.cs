/*
 * Exposes add, get, set, remove and sync operations on a cluster's service endpoints through
 * generated HTTP and C# APIs. Each method unwraps its ApiParameter arguments, records an
 * ArgumentNullException when the cluster is missing and returns early, then works on the cluster's
 * ServiceEndpoints collection. Add and Remove write to the database before changing the
 * collection. Except in Sync, exceptions are caught and returned as errors in ApiReturn rather
 * than thrown. Sync reuses Get to resolve an id and queues refresh directives through
 * SystemDirectiveLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Utility;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration
{
    using Api = Capture.Core.Data.Api.Configuration;
    [GenerateApi(ApiTarget.HttpApi, ApiTarget.CSharpApi)]
    public class ServiceEndpointLogic
    {
        #region Constants
        private const string ExeFileName = "CoreServiceHost.exe";
        private const string EndpointName = "AlvaDor Content Manager Core Endpoint";
        #endregion Constants

        #region Api Methods

        /// <summary>
        /// Only the cluster is validated; null machine or service names reach the constructor and
        /// AddToDB as they are.
        /// </summary>
        [ApiMethod(Verb = "Add", Noun = "ServiceEndpoint")]
        public static ApiReturn<Api.ServiceEndpoint> Add([SessionInject]ApiParameter<ICluster> cluster,
                                                         [ParamSet("Explicit")]
                                                         ApiParameter<string> machineName,
                                                         [ParamSet("Explicit")]
                                                         ApiParameter<string> serviceName, ApiParameter<string> tempDirectory)
        {
            var ret = new ApiReturn<Api.ServiceEndpoint>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName, null);
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName, null);
                var tempDirectoryVal = GenerateApiHelper.GetApiParameterValue(tempDirectory, null);
                if (clusterPtr == null) ret.AddError(new ArgumentNullException("cluster"));

                // HasErrors looks at the errors gathered so far, so a missing cluster returns
                // before it is dereferenced.
                if (GenerateApiHelper.HasErrors(ret)) return ret;

                //main code
                var endpoint = new ServiceEndpoint(clusterPtr.CoreDB, machineNamePtr, serviceNamePtr);
                // The name-only constructor leaves the temp directory unset, so it is assigned
                // here, before AddToDB is called.
                endpoint.TempDirectory = tempDirectoryVal;
                endpoint.AddToDB();
                // The endpoint joins the cluster only after AddToDB returns, so a failed insert
                // goes to the catch and leaves the collection unchanged.
                clusterPtr.ServiceEndpoints.Add(endpoint);
                ret.Payload = endpoint;
            }
            catch (Exception ex)
            {
                ret.AddError(ex);
            }
            return ret;
        }
        [ApiMethod(Verb = "Get", Noun = "ServiceEndpoint")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.ServiceEndpoint[]> Get([SessionInject]ApiParameter<ICluster> cluster, ApiParameter<int?> serviceEndpointId, ApiParameter<string> machineName, ApiParameter<string> serviceName)
        {
            var ret = new ApiReturn<Api.ServiceEndpoint[]>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                var serviceEndpointIdPtr = GenerateApiHelper.GetApiParameterValue(serviceEndpointId, null);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName, null);
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName, null);
                if (clusterPtr == null) ret.AddError(new ArgumentNullException("cluster"));
                if (GenerateApiHelper.HasErrors(ret)) return ret;

                var retVal = new List<Api.ServiceEndpoint>();
                // Cast throws, and the exception is caught below, if the collection holds an
                // endpoint that is not this ServiceEndpoint type.
                foreach (var endpoint in clusterPtr.ServiceEndpoints.Where(w =>
                {
                    // The id filter applies only when IntNullZero is false for the given id;
                    // otherwise any id passes.
                    if (!serviceEndpointIdPtr.IntNullZero() && w.ID != serviceEndpointIdPtr) return false;
                    // Blank or whitespace names mean no filter, and given names must match
                    // exactly, case-sensitive. Example: machineName "srv1" with no id and no
                    // serviceName returns every endpoint on srv1; adding serviceName "Svc" narrows
                    // the result to that one pair.
                    if (string.IsNullOrWhiteSpace(machineNamePtr) || w.MachineName == machineNamePtr)
                    {
                        if (string.IsNullOrWhiteSpace(serviceNamePtr) || w.ServiceName == serviceNamePtr)
                        {
                            return true;
                        }
                    }
                    return false;
                }).Cast<ServiceEndpoint>())
                {
                    retVal.Add(endpoint);
                }
                ret.Payload = retVal.ToArray();
            }
            catch (Exception ex)
            {
                ret.AddError(ex);
            }
            return ret;
        }
        /// <summary>
        /// A whole endpoint object or an id selects the target, and the remaining parameters
        /// override single properties.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "ServiceEndpoint")]
        public static ApiReturn<Api.ServiceEndpoint> Set([SessionInject]ApiParameter<ICluster> cluster, [Pipeline][ParamSet("ByObject")]ApiParameter<Api.ServiceEndpoint> serviceEndpoint, [ParamSet("ById")]ApiParameter<int?> serviceEndpointId = null, ApiParameter<string> machineName = null, ApiParameter<string> serviceName = null, ApiParameter<string> tempDirectory = null)
        {
            var ret = new ApiReturn<Api.ServiceEndpoint>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                var serviceEndpointPtr = GenerateApiHelper.GetApiParameterValue(serviceEndpoint, null);
                var serviceEndpointIdPtr = GenerateApiHelper.GetApiParameterValue(serviceEndpointId, null);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName, null);
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName, null);
                var tempDirectoryPtr = GenerateApiHelper.GetApiParameterValue(tempDirectory, null);
                if (clusterPtr == null) ret.AddError(new ArgumentNullException("cluster"));
                if (serviceEndpointPtr == null && serviceEndpointIdPtr == null)
                {
                    ret.AddError(new ArgumentNullException("serviceEndpoint"));
                    ret.AddError(new ArgumentNullException("serviceEndpointId"));
                }
                if (GenerateApiHelper.HasErrors(ret)) return ret;

                //main code
                serviceEndpointIdPtr = serviceEndpointPtr != null ? serviceEndpointPtr.Id : serviceEndpointIdPtr;
                // The id comes from the object when one is passed, else from serviceEndpointId.
                // SingleOrDefault throws into the catch if two endpoints share that id.
                var endpoint = clusterPtr.ServiceEndpoints.SingleOrDefault(se => se.ID == serviceEndpointIdPtr) as ServiceEndpoint;
                // Without an object, the stored endpoint itself supplies the current values.
                if (serviceEndpointPtr == null) serviceEndpointPtr = endpoint;

                // Each property gets the value that SetHelper derives from the source's current
                // value and the matching override, applied through SetProperty by name.
                endpoint.SetProperty(nameof(serviceEndpointPtr.MachineName), serviceEndpointPtr.MachineName.SetHelper(machineNamePtr));
                endpoint.SetProperty(nameof(serviceEndpointPtr.ServiceName), serviceEndpointPtr.ServiceName.SetHelper(serviceNamePtr));
                endpoint.SetProperty(nameof(serviceEndpointPtr.TempDirectory), serviceEndpointPtr.TempDirectory.SetHelper(tempDirectoryPtr));

                // The database update runs after all three properties are set, so a single call
                // persists them together.
                endpoint.UpdateInDB();

                if (serviceEndpointPtr != null) Api.ServiceEndpoint.Replace(endpoint, serviceEndpointPtr);

                ret.Payload = endpoint;
            }
            catch (Exception ex)
            {
                ret.AddError(ex);
            }
            return ret;
        }
        /// <summary>
        /// Targets either the given object or the single endpoint that matches both the service
        /// name and the machine name.
        /// </summary>
        [ApiMethod(Verb = "Remove", Noun = "ServiceEndpoint")]
        public static ApiReturn<Api.ServiceEndpoint> Remove([SessionInject]ApiParameter<ICluster> cluster,
                                                            [ParamSet("ServiceEndpoint")]
                                                            ApiParameter<Api.ServiceEndpoint> serviceEndpoint,
                                                            [ParamSet("ServiceName")]
                                                            ApiParameter<string> serviceName = null,
                                                            [ParamSet("ServiceName")]
                                                            ApiParameter<string> machineName = null)
        {
            var ret = new ApiReturn<Api.ServiceEndpoint>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                var serviceEndpointPtr = GenerateApiHelper.GetApiParameterValue(serviceEndpoint, null);
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName, null);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName, null);
                if (clusterPtr == null) ret.AddError(new ArgumentNullException("cluster"));
                if (GenerateApiHelper.HasErrors(ret)) return ret;

                //main code
                if (serviceEndpointPtr == null)
                {
                    // Single throws when no endpoint or several endpoints match the pair, and the
                    // catch turns that into a returned error. Equals on the stored names compares
                    // ordinally and case-sensitively.
                    serviceEndpointPtr = clusterPtr.ServiceEndpoints.Single(se => se.ServiceName.Equals(serviceNamePtr) && se.MachineName.Equals(machineNamePtr)) as ServiceEndpoint;
                }
                // The endpoint is looked up again by Id, so a passed object resolves to the
                // cluster's own instance before removal.
                var endpoint = clusterPtr.ServiceEndpoints.SingleOrDefault(se => se.ID == serviceEndpointPtr.Id) as ServiceEndpoint;
                if (endpoint == null)
                {
                    ret.AddError(new Exception(string.Format("Service Endpoint not found for Id: {0}", serviceEndpointPtr.Id)));
                    return ret;
                }
                // Database removal comes before collection removal, so a failed delete leaves the
                // cluster list intact.
                endpoint.RemoveFromDB();
                clusterPtr.ServiceEndpoints.Remove(endpoint);
                ret.Payload = endpoint;
            }
            catch (Exception ex)
            {
                ret.AddError(ex);
            }
            return ret;
        }
        /// <summary>
        /// Asks the endpoint's service to reload its configuration by queuing two directives. There
        /// is no try block here, so a missing endpoint or a failing directive reaches the caller as
        /// an exception.
        /// </summary>
        [ApiMethod(Verb = "Sync", Noun = "ServiceEndpoint")]
        public static ApiReturn<bool> Sync([SessionInject]ApiParameter<ICluster> cluster, [Pipeline][Required][ParamSet("ByObject")]ApiParameter<Api.ServiceEndpoint> endpoint = null, [Required][ParamSet("ById")]ApiParameter<int> serviceEndpoitnId = null)
        {
            var ret = new ApiReturn<bool>();
            if (endpoint == null && serviceEndpoitnId != null)
            {
                // An id-only call resolves the object through Get with no name filters and takes
                // its first match.
                endpoint = Get(cluster, (int?)serviceEndpoitnId.Payload, null, null).Payload.FirstOrDefault();
            }
            if (endpoint == null) throw new Exception("Endpoint not found");
            // Both directives are addressed to "machine:service"; for example, MachineName "srv1"
            // with ServiceName "Svc" gives "srv1:Svc". One refreshes the service endpoint config
            // and the other the monitor endpoint config.
            SystemDirectiveLogic.Add(cluster.Payload, string.Format("{0}:{1}", endpoint.Payload.MachineName, endpoint.Payload.ServiceName), "refreshserviceendpointconfig", "", "", false, "");
            SystemDirectiveLogic.Add(cluster.Payload, string.Format("{0}:{1}", endpoint.Payload.MachineName, endpoint.Payload.ServiceName), "refreshmonitorendpointconfig", "", "", false, "");
            ret.Payload = true;
            return ret;
        } 
        #endregion Api Methods
    }
}
