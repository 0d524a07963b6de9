/*
 * Exposes job-script parameter operations as generated PowerShell commands: Add, Get and Remove
 * JobParameter. Each method takes the cluster from the session and uses the piped API JobScript
 * only for its Id. It then looks up the cluster's own Jobs.JobScript, which must match that Id
 * exactly once. Add and Remove change that script's ParameterList and save it with UpdateInDB,
 * while Get only reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Api.Jobs;
using ApiGenerator.Contracts.Objects;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes;

namespace Capture.Core.Data.Configuration.Parameters
{
    [GenerateApi(ApiTarget.PowerShell)]
    public class JobParameterLogic
    {

        public JobParameterLogic() { }


        [ApiMethod(Verb = "Add", Noun = "JobParameter")]
        public static ApiReturn<ParameterBase> Add([SessionInject] ApiParameter<ICluster> cluster, [Required][Pipeline] ApiParameter<JobScript> jobScript, ApiParameter<ParameterBase> pBase)
        {
            ApiReturn<ParameterBase> ret = new ApiReturn<ParameterBase>();
            ICluster cl = cluster.GetApiParameterValue();
            JobScript js = jobScript.GetApiParameterValue();
            ParameterBase paramBase = pBase.GetApiParameterValue();

            // Single throws if the cluster has no script or more than one with this ID; the cast
            // expects the cluster to hold the concrete Jobs.JobScript.
            Jobs.JobScript jobscript = (Jobs.JobScript)cl.JobScripts.Single(sd => sd.ID == js.Id);
            jobscript.ParameterList.Add(paramBase);
            // Saves the whole script with its new parameter; the payload is the parameter object
            // as the caller passed it.
            jobscript.UpdateInDB();
            
            ret.Payload = paramBase;
            return ret;

        }

        [ApiMethod(Verb = "Get", Noun = "JobParameter")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<ParameterBase[]> Get( [SessionInject] ApiParameter<ICluster> cluster, [Required][Pipeline] ApiParameter<JobScript> jobScript = null, ApiParameter<string> name = null)
        {
            ApiReturn<ParameterBase[]> ret = new ApiReturn<ParameterBase[]>();
            ICluster cl = cluster.GetApiParameterValue();
            JobScript js = jobScript.GetApiParameterValue();
            string paramName = name.GetApiParameterValue();

            Jobs.JobScript jobscript = (Jobs.JobScript)cl.JobScripts.Single(sd => sd.ID == js.Id);
            // A null, empty or whitespace name returns every parameter; otherwise names match
            // ignoring case, e.g. "path" matches "Path".
            ret.Payload = jobscript.ParameterList.Where(p => string.IsNullOrWhiteSpace(paramName) || p.Name.Equals(paramName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            return ret;
        }

        [ApiMethod(Verb="Remove", Noun="JobParameter")]
        public static ApiReturn<JobScript> Remove([SessionInject] ApiParameter<ICluster> cluster, [Required][Pipeline] ApiParameter<JobScript> jobScript = null, ApiParameter<ParameterBase> parameterBase = null)
        {
            ICluster cl = cluster.GetApiParameterValue();
            JobScript js = jobScript.GetApiParameterValue();
            ParameterBase paramBase = parameterBase.GetApiParameterValue();
            ApiReturn<JobScript> ret = new ApiReturn<JobScript>();

            Jobs.JobScript jobscript = (Jobs.JobScript)cl.JobScripts.Single(sd => sd.ID == js.Id);
            // UpdateInDB runs whatever Remove reports. The payload is the caller's API JobScript,
            // not the updated data object.
            jobscript.ParameterList.Remove(paramBase);
            jobscript.UpdateInDB();
            ret.Payload = js;
            return ret;
        }
    }
}
