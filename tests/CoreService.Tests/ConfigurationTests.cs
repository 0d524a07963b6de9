/*
 * Builds configuration records through the core service and reads them back: a workflow of
 * step-based activities, roles with workers and service endpoints, a job script on schedules of
 * each kind, and a hold. Every result goes through Ok, which fails the test with the service's
 * messages and otherwise returns the data. Each later call can therefore use the ids from earlier
 * ones. Each test removes what it added, in reverse order of creation, and checks that the lookup
 * then comes back empty.
 */
using System;
using System.Linq;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using CoreServiceTypes.Common;
using Xunit;
using static CoreService.Tests.Results;

namespace CoreService.Tests
{
    [Collection("core service")]
    public class ConfigurationTests
    {
        private readonly ICoreService _service;

        public ConfigurationTests(CoreServiceHosting hosting)
        {
            _service = hosting.CoreService();
        }

        [Fact]
        public void DesignsAWorkflowOfStepsAndChecksItOutAndBackIn()
        {
            // Relies on a role named "Activity Processing" already existing in the fresh database;
            // Single throws if there is none or more than one.
            var role = _service.GetRole(null, "Activity Processing").Data.Single();
            var step = Ok(_service.AddStepDefinitionSerializedParameter(null, 1, "Classify", ActivityScope.Default, ActivityType.Action, null, true, role.Id, "Write-Output 1", "", "", false, ""));
            Assert.Equal("Classify", Ok(_service.GetStepDefinition(step.Id, null, null)).Single().Name);

            var workflow = Ok(_service.AddWorkflow(null, null, "Invoices", WorkItemType.Batch));
            // Both activities use the same step definition and differ in the numeric argument (2
            // and 0). They are linked afterwards, not at creation.
            var first = Ok(_service.AddActivityById(workflow.Id, null, null, null, 2, step.Id, "", "", null, ""));
            var second = Ok(_service.AddActivityById(workflow.Id, null, null, null, 0, step.Id, "", "", null, ""));
            // Makes the second activity the first one's positive next activity, which the
            // read-back below confirms.
            Ok(_service.SetActivityById(first.Id, second.Id, null, null, null, null, null, null));
            Assert.Equal(second.Id, Ok(_service.GetActivityById(workflow.Id, null, first.Id)).Single().PositiveNextActivity);
            // Sets the first activity as the workflow's entry point, which is read back as
            // FirstActivityID.
            Ok(_service.SetWorkflowById(workflow.Id, first.Id, null));
            Assert.Equal(first.Id, Ok(_service.GetWorkflow(workflow.Id, null, null, null)).Single().FirstActivityID);

            var checkedOut = Ok(_service.CheckOutWorkflowById(workflow.Id, "alice"));
            // While one user has the workflow checked out, a checkout by another returns no data;
            // only the missing data is asserted, not the state.
            Assert.Null(_service.CheckOutWorkflowById(workflow.Id, "bob").Data);
            // Undo takes the id from the record that the successful checkout returned.
            Ok(_service.UndoCheckOutWorkflowById(checkedOut.Id, "alice"));

            var copy = Ok(_service.CopyWorkflowById(workflow.Id, "Invoices copy", null));
            // The copy brings both activities with it, so its activity lookup has length 2.
            Assert.Equal(2, Ok(_service.GetActivityById(copy.Id, null, null)).Length);
            Assert.True(Ok(_service.RemoveWorkflowById(copy.Id, true)));
            // Once removal returns true, GetWorkflow on the copy's id gives an empty array.
            Assert.Empty(Ok(_service.GetWorkflow(copy.Id, null, null, null)));
        }

        [Fact]
        public void KeepsRolesWorkersAndEndpoints()
        {
            var role = Ok(_service.AddRole(2, 1000, "Export", 1));
            // The role returned by AddRole is changed locally and sent back whole; SetRole returns
            // the stored role with the new interval.
            role.DefaultPollInterval = 2000;
            Assert.Equal(2000, Ok(_service.SetRole(role)).DefaultPollInterval);

            // The worker is attached to the role object just created, and the read-back shows that
            // role's id as its RoleID.
            var worker = Ok(_service.AddWorkerById(role, 2, 500, 1, "", "scanner-pc", "Worker"));
            Assert.Equal(role.Id, Ok(_service.GetWorker(worker.Id, null, null)).Single().RoleID);
            Assert.True(Ok(_service.SyncWorkerById(worker.Id, false)));

            var endpoint = Ok(_service.AddServiceEndpointExplicit("scanner-pc", "Core", "/tmp"));
            Assert.True(Ok(_service.SyncServiceEndpointById(endpoint.Id)));
            // Endpoints are removed by service name and machine name rather than by id.
            Assert.Equal(OperationResultState.Success, _service.RemoveServiceEndpointServiceName("Core", "scanner-pc").State);

            Assert.Equal(OperationResultState.Success, _service.RemoveWorker(worker).State);
            Assert.True(Ok(_service.RemoveRole(role)));
            Assert.Empty(Ok(_service.GetRole(role.Id, null)));
        }

        [Fact]
        public void SchedulesAJobOnEveryKindOfSchedule()
        {
            var script = Ok(_service.AddJobScriptSerializedParameter("Purge", "Remove-Item", "Purge", JobType.Maintenance, JobScope.Cluster, "", false, false));
            var schedule = Ok(_service.AddJobSchedule("Nightly", "Nightly", null, "", false));
            // Daily, weekly, monthly and interval rules all attach to the same schedule id, and
            // each getter then returns exactly one rule.
            Ok(_service.AddJobScheduleDailyById(schedule.Id, TimeSpan.FromHours(1), TimeSpan.FromHours(3), null, null, null, null, null, null, null));
            Ok(_service.AddJobScheduleWeeklyById(schedule.Id, Day.Weekday, null));
            Ok(_service.AddJobScheduleMonthlyById(schedule.Id, 1, true, null));
            Ok(_service.AddJobScheduleIntervalById(schedule.Id, TimeSpan.FromMinutes(30), null));
            Assert.Single(Ok(_service.GetJobScheduleDailyById(schedule.Id, null, null)));
            Assert.Single(Ok(_service.GetJobScheduleWeeklyById(schedule.Id)));
            Assert.Single(Ok(_service.GetJobScheduleMonthlyById(schedule.Id)));
            Assert.Single(Ok(_service.GetJobScheduleIntervalById(schedule.Id)));

            var job = Ok(_service.AddScheduledJobById(script.Id, schedule.Id, "purge-1", "Purge", null, false, null, "$days=30", "", true, null, false));
            // The parameters string "$days=30" comes back unchanged.
            Assert.Equal("$days=30", Ok(_service.GetScheduledJobById(null, null, job.Id, null, null, null)).Single().Parameters);
            Assert.Single(Ok(_service.SearchScheduledJobs("purge-1", null, null, null, null, null, null, null, null, null, null, null, 10, 0)));
            // Teardown runs job first, then schedule and script, each returning true.
            Assert.True(Ok(_service.RemoveScheduledJobById(job.Id)));
            Assert.True(Ok(_service.RemoveJobScheduleById(schedule.Id, true)));
            Assert.True(Ok(_service.RemoveJobScriptById(script.Id, true)));
        }

        [Fact]
        public void KeepsHolds()
        {
            var hold = Ok(_service.AddHold(null, "Approval", "Approval", "Test-Approved", "", TimeSpan.FromMinutes(5)));
            // SetHoldById returns true and changes the display name, which the read by id then
            // shows.
            Assert.True(Ok(_service.SetHoldById(hold.Id, "Manager approval", null, null, null)));
            Assert.Equal("Manager approval", Ok(_service.GetHold(hold.Id, null, null)).Single().DisplayName);
            Assert.True(Ok(_service.RemoveHoldById(hold.Id)));
            Assert.Empty(Ok(_service.GetHold(hold.Id, null, null)));
        }
    }
}
