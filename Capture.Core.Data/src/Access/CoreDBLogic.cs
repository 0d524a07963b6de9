/*
 * Exposes two static operations, marked for generation as a WCF service, that act on the core
 * database of a session-injected cluster. Each one unwraps the cluster parameter and records a
 * null cluster as an error. It returns early when any error has been collected, and otherwise
 * calls the cluster's CoreDB object. Any exception is added to the returned ApiReturn instead of
 * propagating, so callers must inspect the result rather than rely on a throw.
 */
using System;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Access
{
    [GenerateApi(ApiTarget.WcfService)]
    public class CoreDbLogic
    {
        [ApiMethod(Verb = "Reset", Noun = "CoreDb")]
        public static ApiReturn Reset(
            [SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<bool> deleteCachePath)
        {
            var ret = new ApiReturn();

            try
            {
                // Unwraps the injected cluster; a null result means no usable session context was
                // supplied.
                var context = GenerateApiHelper.GetApiParameterValue(cluster);
                GenerateApiHelper.GetApiParameterValue(deleteCachePath, false);

                //error checking
                if (context == null)
                {
                    // The error is recorded rather than thrown so the client receives it inside
                    // the ApiReturn.
                    ret.AddError(new ArgumentNullException("cluster"));
                }

                //error if any on client
                if (GenerateApiHelper.HasErrors(ret))
                {
                    // Stops before touching context.CoreDB, which would otherwise dereference a
                    // null context.
                    return ret;
                }

                //resets the core database
                context.CoreDB.ResetCoreDb();
            }
            catch (Exception e)
            {
                // Exceptions from the database call end up here too, so this method itself does
                // not throw them.
                ret.AddError(e);
            }

            return ret;
        }

        [ApiMethod(Verb = "Create", Noun = "Workitem")]
        public static ApiReturn CreateWorkitem(
            [SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<Guid> WorkitemId,
            ApiParameter<Guid> RoleId,
            ApiParameter<Guid> ActivityId,
            ApiParameter<string> BatchName)
        {
            var ret = new ApiReturn();

            try
            {
                var context = GenerateApiHelper.GetApiParameterValue(cluster);

                //error checking
                if (context == null)
                {
                    ret.AddError(new ArgumentNullException("cluster"));
                }

                //error if any on client
                if (GenerateApiHelper.HasErrors(ret))
                {
                    return ret;
                }

                // The ids and batch name are read straight from Payload and handed to the core
                // database unchanged.
                context.CoreDB.CreateWorkItem(WorkitemId.Payload, RoleId.Payload, ActivityId.Payload, BatchName.Payload);
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }
    }
}
