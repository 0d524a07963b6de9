/*
 * Runs a list of command requests in order and returns a list of wrapped results, one for each
 * command that has a case here. ProcessCommands first scans the list for a batch-editing request
 * and loads that batch once with GetBatch. It then passes the same Batch object to every later
 * CommitBatch, SaveBatch and SetBatch. Every other command is cast to its concrete request type,
 * and its properties are passed by position to the service method of the same name. The call's
 * outcome is wrapped in the paired result type. Each wrapped state is checked so that, when
 * stopOnError is set, the loop can end after the first failure.
 */
namespace CoreService
{
	using System;
	using OperationState = CoreServiceTypes.Common.OperationResultState;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Management.Automation;
	using System.ServiceModel;
	using System.ServiceModel.Activation;
	using System.Web.Services;

	using Autofac;

	using Capture.Core.Data;
	using Capture.Core.Data.Api;
	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.Api.WorkItems;
	using Capture.Core.Data.Contracts;
	using Capture.Core.Data.Contracts.Configuration;
	using Capture.Core.Utility;

	using CoreServiceTypes.Common;

	using DispatchLayer;


	using EVVIVO.Portability.Contracts;



	using Microsoft.Extensions.Logging;

	using SystemsLayer = CYRIRIO.SystemsLayer;

	public partial class CoreService : ICoreService
	{
		/// <summary>
		/// Processes the requests in list order and collects their results. The commands list must
		/// not be null, because FirstOrDefault throws on a null source, and none of its elements
		/// may be null, because the lambda reads w.Command. Each request's Command value must match
		/// its runtime type. Otherwise the matching cast throws InvalidCastException, which leaves
		/// this method and discards any results already gathered. The returned list is not
		/// index-aligned with the input: commands without a case add no entry, and stopOnError can
		/// end the loop early.
		/// </summary>
		public List<ICommandResult> ProcessCommands(List<ICommandRequest> commands, bool stopOnError)
		{
			// Only the first request whose kind is one of these seventeen batch kinds is used. Its
			// BatchId and UserToken decide which batch is loaded. Later batch requests do not
			// cause another load, even if they name a different BatchId. For example, given
			// [GetLogs, SetBatch(X), SaveBatch(Y)], GetLogs is skipped because it is not in the
			// list, SetBatch is chosen, and batch X is loaded. The later SaveBatch then receives
			// batch X, not Y.
			ICommandRequest batchRequestObject = commands.FirstOrDefault(
				w => w.Command == CommandName.AddDocument ||
					 w.Command == CommandName.AddPage ||
					 w.Command == CommandName.RemovePage ||
					 w.Command == CommandName.RemoveDocument ||
					 w.Command == CommandName.CopyPage ||
					 w.Command == CommandName.CopyDocument ||
					 w.Command == CommandName.CommitBatch ||
					 w.Command == CommandName.MoveDocument ||
					 w.Command == CommandName.MovePage ||
					 w.Command == CommandName.SaveBatch ||
					 w.Command == CommandName.SetBatch ||
					 w.Command == CommandName.SetBatchMetadata ||
					 w.Command == CommandName.SetDocumentMetadata ||
					 w.Command == CommandName.SetPageMetadata ||
					 w.Command == CommandName.RemoveDocumentMetadata ||
					 w.Command == CommandName.RemovePageMetadata ||
					 w.Command == CommandName.RemoveBatchMetadata);

			// Guid.Empty and a null token mean that no batch is loaded. The guard before the
			// GetBatch call relies on Guid.Empty for that decision.
			Guid batchId = Guid.Empty;
			string userToken = null;

			// The null-conditional operator gives null when the list is empty or holds no batch
			// kind, and null matches no case, so both defaults stay. Only nine of the seventeen
			// kinds searched above copy BatchId and UserToken here. If the first match is
			// MoveDocument, MovePage or one of the metadata kinds, batchId stays Guid.Empty and no
			// batch is loaded, even if a later request in the list is one of the nine.
			switch (batchRequestObject?.Command)
			{
				// Each case casts the same request twice, once for BatchId and once for UserToken.
				// Both casts need the runtime type to be the request class named for that Command
				// value.
				case CommandName.AddDocument:
					batchId = ((AddDocumentCommandRequest)batchRequestObject).BatchId;
					userToken = ((AddDocumentCommandRequest)batchRequestObject).UserToken;
					break;
				case CommandName.AddPage:
					batchId = ((AddPageCommandRequest)batchRequestObject).BatchId;
					userToken = ((AddPageCommandRequest)batchRequestObject).UserToken;
					break;
				case CommandName.RemoveDocument:
					batchId = ((RemoveDocumentCommandRequest)batchRequestObject).BatchId;
					userToken = ((RemoveDocumentCommandRequest)batchRequestObject).UserToken;
					break;
				case CommandName.RemovePage:
					batchId = ((RemovePageCommandRequest)batchRequestObject).BatchId;
					userToken = ((RemovePageCommandRequest)batchRequestObject).UserToken;
					break;
				case CommandName.CopyPage:
					batchId = ((CopyPageCommandRequest)batchRequestObject).BatchId;
					userToken = ((CopyPageCommandRequest)batchRequestObject).UserToken;
					break;
				case CommandName.CopyDocument:
					batchId = ((CopyDocumentCommandRequest)batchRequestObject).BatchId;
					userToken = ((CopyDocumentCommandRequest)batchRequestObject).UserToken;
					break;
				// CommitBatch appears both in the search above and as a loop case below. A list
				// that starts with CommitBatch therefore loads the batch from that request's own
				// BatchId, and then commits the object it just loaded.
				case CommandName.CommitBatch:
					batchId = ((CommitBatchCommandRequest)batchRequestObject).BatchId;
					userToken = ((CommitBatchCommandRequest)batchRequestObject).UserToken;
					break;
				// SetBatch and SaveBatch are the other two loop cases that consume the preloaded
				// batch. If one of them is the first batch request, its BatchId decides which
				// batch every later batch-object command works on.
				case CommandName.SetBatch:
					batchId = ((SetBatchCommandRequest)batchRequestObject).BatchId;
					userToken = ((SetBatchCommandRequest)batchRequestObject).UserToken;
					break;
				case CommandName.SaveBatch:
					batchId = ((SaveBatchCommandRequest)batchRequestObject).BatchId;
					userToken = ((SaveBatchCommandRequest)batchRequestObject).UserToken;
					break;
			}

			// Stays null unless a batch id was found. CommitBatch, SaveBatch and SetBatch below
			// receive this variable as it is, so they get null when nothing was loaded.
			Batch batch = null;

			// The lookup runs only for a non-empty id, and it uses the token of the chosen
			// request. Only Data is kept. The OperationResult of this load is neither checked nor
			// added to result, so a failed load shows up only through the later commands that
			// receive the batch. The load also runs when no later command consumes the batch, for
			// example when the list holds only AddPage requests.
			if (batchId != Guid.Empty)
				batch = this.GetBatch(batchId, userToken).Data;

			// result collects one wrapped result per dispatched command. needToStop records
			// whether the most recently dispatched command ended in a state other than Success.
			var result = new List<ICommandResult>();
			var needToStop = false;

			// Commands run one at a time, in the order the caller gave them, and nothing is
			// reordered or grouped. A command that depends on an earlier one, such as SaveBatch
			// after SetBatch on the same Batch reference, must come later in the list.
			foreach (var command in commands)
			{
				// The check sits at the top of the loop, so the failing command's own result is
				// already in the list when the loop ends. For example, with [A ok, B failed, C]
				// and stopOnError true, the list holds the results of A and B, and C never runs.
				// With stopOnError false, all three run and needToStop is never acted on.
				if (needToStop && stopOnError)
					break;

				// The compiler rejects duplicate case labels, so each CommandName can appear here
				// at most once. A kind with no case adds no entry and leaves needToStop at its
				// previous value. This holds for AddDocument, AddPage, RemovePage, RemoveDocument,
				// CopyPage, CopyDocument, MoveDocument, MovePage and the six metadata kinds, which
				// only take part in the batch search above.
				switch (command.Command)
				{
					// Daily job schedule commands start here. The ByObject form passes a
					// JobSchedule object together with SpecifiedId, and the ById form passes a
					// JobScheduleId with explicit start and end values.
					case CommandName.AddJobScheduleDailyByObject:
						result.Add(
							new AddJobScheduleDailyByObjectCommandResult(
								this.AddJobScheduleDailyByObject(
									((AddJobScheduleDailyByObjectCommandRequest)command).JobSchedule,
									((AddJobScheduleDailyByObjectCommandRequest)command).SpecifiedId)));
						// result.Last() is the entry added on the line above. Any state other than
						// OperationState.Success sets the flag. A later success clears it again,
						// but when stopOnError is true the loop breaks before any later command
						// runs, so the clearing only happens in the mode where the flag is never
						// read. Every case below repeats this line.
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The twelve properties, from StartTime and EndTime through the hour, minute
					// and second parts, are passed by position. Their order here must match
					// AddJobScheduleDailyById's parameter list. Swapping two properties of the
					// same type, such as StartHour and EndHour, would still compile.
					case CommandName.AddJobScheduleDailyById:
						result.Add(
							new AddJobScheduleDailyByIdCommandResult(
								this.AddJobScheduleDailyById(
									((AddJobScheduleDailyByIdCommandRequest)command).JobScheduleId,
									((AddJobScheduleDailyByIdCommandRequest)command).StartTime,
									((AddJobScheduleDailyByIdCommandRequest)command).EndTime,
									((AddJobScheduleDailyByIdCommandRequest)command).StartHour,
									((AddJobScheduleDailyByIdCommandRequest)command).StartMinute,
									((AddJobScheduleDailyByIdCommandRequest)command).StartSecond,
									((AddJobScheduleDailyByIdCommandRequest)command).EndHour,
									((AddJobScheduleDailyByIdCommandRequest)command).EndMinute,
									((AddJobScheduleDailyByIdCommandRequest)command).EndSecond,
									((AddJobScheduleDailyByIdCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both daily getters take an Id and an IncludeDeleted flag next to the
					// schedule reference. The ByObject form passes the JobSchedule object, and the
					// ById form passes its JobScheduleId.
					case CommandName.GetJobScheduleDailyByObject:
						result.Add(
							new GetJobScheduleDailyByObjectCommandResult(
								this.GetJobScheduleDailyByObject(
									((GetJobScheduleDailyByObjectCommandRequest)command).JobSchedule,
									((GetJobScheduleDailyByObjectCommandRequest)command).Id,
									((GetJobScheduleDailyByObjectCommandRequest)command).IncludeDeleted)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleDailyById:
						result.Add(
							new GetJobScheduleDailyByIdCommandResult(
								this.GetJobScheduleDailyById(
									((GetJobScheduleDailyByIdCommandRequest)command).JobScheduleId,
									((GetJobScheduleDailyByIdCommandRequest)command).Id,
									((GetJobScheduleDailyByIdCommandRequest)command).IncludeDeleted)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The ByObject setter receives a whole JobScheduleDaily. The ById setter on
					// the next case passes the same nine start and end values as the ById adder,
					// but it has no SpecifiedId.
					case CommandName.SetJobScheduleDailyByObject:
						result.Add(
							new SetJobScheduleDailyByObjectCommandResult(
								this.SetJobScheduleDailyByObject(
									((SetJobScheduleDailyByObjectCommandRequest)command).JobScheduleDaily)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetJobScheduleDailyById:
						result.Add(
							new SetJobScheduleDailyByIdCommandResult(
								this.SetJobScheduleDailyById(
									((SetJobScheduleDailyByIdCommandRequest)command).Id,
									((SetJobScheduleDailyByIdCommandRequest)command).StartTime,
									((SetJobScheduleDailyByIdCommandRequest)command).EndTime,
									((SetJobScheduleDailyByIdCommandRequest)command).StartHour,
									((SetJobScheduleDailyByIdCommandRequest)command).StartMinute,
									((SetJobScheduleDailyByIdCommandRequest)command).StartSecond,
									((SetJobScheduleDailyByIdCommandRequest)command).EndHour,
									((SetJobScheduleDailyByIdCommandRequest)command).EndMinute,
									((SetJobScheduleDailyByIdCommandRequest)command).EndSecond)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The Permanent flag from the request is forwarded unchanged. This file does
					// not interpret it.
					case CommandName.RemoveJobScheduleDailyByObject:
						result.Add(
							new RemoveJobScheduleDailyByObjectCommandResult(
								this.RemoveJobScheduleDailyByObject(
									((RemoveJobScheduleDailyByObjectCommandRequest)command).JobScheduleDaily,
									((RemoveJobScheduleDailyByObjectCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleDailyById:
						result.Add(
							new RemoveJobScheduleDailyByIdCommandResult(
								this.RemoveJobScheduleDailyById(
									((RemoveJobScheduleDailyByIdCommandRequest)command).Id,
									((RemoveJobScheduleDailyByIdCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// AddJobSchedule's positional order is Name, DisplayName, SpecifiedId,
					// Description, SystemCreated. SpecifiedId sits in the middle, not at the end
					// as in the daily adders, so the list must follow this method's own signature.
					case CommandName.AddJobSchedule:
						result.Add(
							new AddJobScheduleCommandResult(
								this.AddJobSchedule(
									((AddJobScheduleCommandRequest)command).Name,
									((AddJobScheduleCommandRequest)command).DisplayName,
									((AddJobScheduleCommandRequest)command).SpecifiedId,
									((AddJobScheduleCommandRequest)command).Description,
									((AddJobScheduleCommandRequest)command).SystemCreated)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetJobSchedule receives five lookup values: Id, Name, DisplayName and the
					// two include flags. Which of them are used is decided inside that method.
					case CommandName.GetJobSchedule:
						result.Add(
							new GetJobScheduleCommandResult(
								this.GetJobSchedule(
									((GetJobScheduleCommandRequest)command).Id,
									((GetJobScheduleCommandRequest)command).Name,
									((GetJobScheduleCommandRequest)command).DisplayName,
									((GetJobScheduleCommandRequest)command).IncludeDeleted,
									((GetJobScheduleCommandRequest)command).IncludeSysCreated)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetJobScheduleByObject:
						result.Add(
							new SetJobScheduleByObjectCommandResult(
								this.SetJobScheduleByObject(((SetJobScheduleByObjectCommandRequest)command).JobSchedule)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetJobScheduleById changes only Name and DisplayName, keyed by
					// JobScheduleId. Any other schedule fields need the ByObject setter on the
					// case above.
					case CommandName.SetJobScheduleById:
						result.Add(
							new SetJobScheduleByIdCommandResult(
								this.SetJobScheduleById(
									((SetJobScheduleByIdCommandRequest)command).JobScheduleId,
									((SetJobScheduleByIdCommandRequest)command).Name,
									((SetJobScheduleByIdCommandRequest)command).DisplayName)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleByObject:
						result.Add(
							new RemoveJobScheduleByObjectCommandResult(
								this.RemoveJobScheduleByObject(
									((RemoveJobScheduleByObjectCommandRequest)command).JobSchedule,
									((RemoveJobScheduleByObjectCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleById:
						result.Add(
							new RemoveJobScheduleByIdCommandResult(
								this.RemoveJobScheduleById(
									((RemoveJobScheduleByIdCommandRequest)command).JobScheduleId,
									((RemoveJobScheduleByIdCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The two AddJobScript cases share their first five and last two arguments.
					// They differ only in the sixth: the serialized form passes
					// ParameterDefinition, and the other form passes ParameterList.
					case CommandName.AddJobScriptSerializedParameter:
						result.Add(
							new AddJobScriptSerializedParameterCommandResult(
								this.AddJobScriptSerializedParameter(
									((AddJobScriptSerializedParameterCommandRequest)command).Name,
									((AddJobScriptSerializedParameterCommandRequest)command).ScriptBlock,
									((AddJobScriptSerializedParameterCommandRequest)command).DisplayName,
									((AddJobScriptSerializedParameterCommandRequest)command).JobType,
									((AddJobScriptSerializedParameterCommandRequest)command).JobScope,
									((AddJobScriptSerializedParameterCommandRequest)command).ParameterDefinition,
									((AddJobScriptSerializedParameterCommandRequest)command).IsChildScript,
									((AddJobScriptSerializedParameterCommandRequest)command).UseLegacy)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddJobScriptParameter:
						result.Add(
							new AddJobScriptParameterCommandResult(
								this.AddJobScriptParameter(
									((AddJobScriptParameterCommandRequest)command).Name,
									((AddJobScriptParameterCommandRequest)command).ScriptBlock,
									((AddJobScriptParameterCommandRequest)command).DisplayName,
									((AddJobScriptParameterCommandRequest)command).JobType,
									((AddJobScriptParameterCommandRequest)command).JobScope,
									((AddJobScriptParameterCommandRequest)command).ParameterList,
									((AddJobScriptParameterCommandRequest)command).IsChildScript,
									((AddJobScriptParameterCommandRequest)command).UseLegacy)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The JobType filter is passed last, after IncludeDeleted.
					case CommandName.GetJobScript:
						result.Add(
							new GetJobScriptCommandResult(
								this.GetJobScript(
									((GetJobScriptCommandRequest)command).Id,
									((GetJobScriptCommandRequest)command).Name,
									((GetJobScriptCommandRequest)command).IncludeDeleted,
									((GetJobScriptCommandRequest)command).JobType)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetJobScriptByObject:
						result.Add(
							new SetJobScriptByObjectCommandResult(
								this.SetJobScriptByObject(((SetJobScriptByObjectCommandRequest)command).JobScript)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetJobScriptById passes six values in this order: Id, Name, DisplayName,
					// ScriptBlock, JobType, JobScope.
					case CommandName.SetJobScriptById:
						result.Add(
							new SetJobScriptByIdCommandResult(
								this.SetJobScriptById(
									((SetJobScriptByIdCommandRequest)command).Id,
									((SetJobScriptByIdCommandRequest)command).Name,
									((SetJobScriptByIdCommandRequest)command).DisplayName,
									((SetJobScriptByIdCommandRequest)command).ScriptBlock,
									((SetJobScriptByIdCommandRequest)command).JobType,
									((SetJobScriptByIdCommandRequest)command).JobScope)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetJobScriptSerializedParameter takes no arguments. The request object is
					// not read here beyond its Command value, and it is not cast.
					case CommandName.SetJobScriptSerializedParameter:
						result.Add(new SetJobScriptSerializedParameterCommandResult(this.SetJobScriptSerializedParameter()));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Only ParameterList is read from this request.
					case CommandName.SetJobScriptParameter:
						result.Add(
							new SetJobScriptParameterCommandResult(
								this.SetJobScriptParameter(((SetJobScriptParameterCommandRequest)command).ParameterList)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScriptByObject:
						result.Add(
							new RemoveJobScriptByObjectCommandResult(
								this.RemoveJobScriptByObject(
									((RemoveJobScriptByObjectCommandRequest)command).JobScript,
									((RemoveJobScriptByObjectCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScriptById:
						result.Add(
							new RemoveJobScriptByIdCommandResult(
								this.RemoveJobScriptById(
									((RemoveJobScriptByIdCommandRequest)command).Id,
									((RemoveJobScriptByIdCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The two AddScheduledJob cases both pass twelve arguments, and their order
					// differs. ByObject puts the JobScript object first, then Name, then the
					// JobSchedule object. ById puts JobScriptId and JobScheduleId first and Name
					// third. From DisplayName onward the two lists match.
					case CommandName.AddScheduledJobByObject:
						result.Add(
							new AddScheduledJobByObjectCommandResult(
								this.AddScheduledJobByObject(
									((AddScheduledJobByObjectCommandRequest)command).JobScript,
									((AddScheduledJobByObjectCommandRequest)command).Name,
									((AddScheduledJobByObjectCommandRequest)command).JobSchedule,
									((AddScheduledJobByObjectCommandRequest)command).DisplayName,
									((AddScheduledJobByObjectCommandRequest)command).NextRuntime,
									((AddScheduledJobByObjectCommandRequest)command).RunNow,
									((AddScheduledJobByObjectCommandRequest)command).ParameterList,
									((AddScheduledJobByObjectCommandRequest)command).Parameters,
									((AddScheduledJobByObjectCommandRequest)command).Limiter,
									((AddScheduledJobByObjectCommandRequest)command).Enabled,
									((AddScheduledJobByObjectCommandRequest)command).SpecifiedId,
									((AddScheduledJobByObjectCommandRequest)command).SystemCreated)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddScheduledJobById:
						result.Add(
							new AddScheduledJobByIdCommandResult(
								this.AddScheduledJobById(
									((AddScheduledJobByIdCommandRequest)command).JobScriptId,
									((AddScheduledJobByIdCommandRequest)command).JobScheduleId,
									((AddScheduledJobByIdCommandRequest)command).Name,
									((AddScheduledJobByIdCommandRequest)command).DisplayName,
									((AddScheduledJobByIdCommandRequest)command).NextRuntime,
									((AddScheduledJobByIdCommandRequest)command).RunNow,
									((AddScheduledJobByIdCommandRequest)command).ParameterList,
									((AddScheduledJobByIdCommandRequest)command).Parameters,
									((AddScheduledJobByIdCommandRequest)command).Limiter,
									((AddScheduledJobByIdCommandRequest)command).Enabled,
									((AddScheduledJobByIdCommandRequest)command).SpecifiedId,
									((AddScheduledJobByIdCommandRequest)command).SystemCreated)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both scheduled-job getters pass the script and schedule references, then Id,
					// ParameterList, Parameters and Type. The first two are objects in the
					// ByObject form and ids in the ById form.
					case CommandName.GetScheduledJobByObject:
						result.Add(
							new GetScheduledJobByObjectCommandResult(
								this.GetScheduledJobByObject(
									((GetScheduledJobByObjectCommandRequest)command).JobScript,
									((GetScheduledJobByObjectCommandRequest)command).JobSchedule,
									((GetScheduledJobByObjectCommandRequest)command).Id,
									((GetScheduledJobByObjectCommandRequest)command).ParameterList,
									((GetScheduledJobByObjectCommandRequest)command).Parameters,
									((GetScheduledJobByObjectCommandRequest)command).Type)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetScheduledJobById:
						result.Add(
							new GetScheduledJobByIdCommandResult(
								this.GetScheduledJobById(
									((GetScheduledJobByIdCommandRequest)command).JobScriptId,
									((GetScheduledJobByIdCommandRequest)command).JobScheduleId,
									((GetScheduledJobByIdCommandRequest)command).Id,
									((GetScheduledJobByIdCommandRequest)command).ParameterList,
									((GetScheduledJobByIdCommandRequest)command).Parameters,
									((GetScheduledJobByIdCommandRequest)command).Type)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetScheduledJobByObject:
						result.Add(
							new SetScheduledJobByObjectCommandResult(
								this.SetScheduledJobByObject(((SetScheduledJobByObjectCommandRequest)command).ScheduledJob)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetScheduledJobById passes twelve positional values. Status comes between
					// Limiter and Enabled, and ScriptBlock, JobScheduleId and SystemCreated come
					// at the end.
					case CommandName.SetScheduledJobById:
						result.Add(
							new SetScheduledJobByIdCommandResult(
								this.SetScheduledJobById(
									((SetScheduledJobByIdCommandRequest)command).ScheduledJobId,
									((SetScheduledJobByIdCommandRequest)command).DisplayName,
									((SetScheduledJobByIdCommandRequest)command).NextRuntime,
									((SetScheduledJobByIdCommandRequest)command).RunNow,
									((SetScheduledJobByIdCommandRequest)command).ParameterList,
									((SetScheduledJobByIdCommandRequest)command).Parameters,
									((SetScheduledJobByIdCommandRequest)command).Limiter,
									((SetScheduledJobByIdCommandRequest)command).Status,
									((SetScheduledJobByIdCommandRequest)command).Enabled,
									((SetScheduledJobByIdCommandRequest)command).ScriptBlock,
									((SetScheduledJobByIdCommandRequest)command).JobScheduleId,
									((SetScheduledJobByIdCommandRequest)command).SystemCreated)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The remove and stop cases for scheduled jobs each read one value, either the
					// ScheduledJob object or its ScheduledJobId. None of them forwards a Permanent
					// flag.
					case CommandName.RemoveScheduledJobByObject:
						result.Add(
							new RemoveScheduledJobByObjectCommandResult(
								this.RemoveScheduledJobByObject(((RemoveScheduledJobByObjectCommandRequest)command).ScheduledJob)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveScheduledJobById:
						result.Add(
							new RemoveScheduledJobByIdCommandResult(
								this.RemoveScheduledJobById(((RemoveScheduledJobByIdCommandRequest)command).ScheduledJobId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.StopScheduledJobByObject:
						result.Add(
							new StopScheduledJobByObjectCommandResult(
								this.StopScheduledJobByObject(((StopScheduledJobByObjectCommandRequest)command).ScheduledJob)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.StopScheduledJobById:
						result.Add(
							new StopScheduledJobByIdCommandResult(
								this.StopScheduledJobById(((StopScheduledJobByIdCommandRequest)command).ScheduledJobId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// AddHold passes SpecifiedGuid first, then Name, DisplayName, both script
					// values and HoldVerifyInterval.
					case CommandName.AddHold:
						result.Add(
							new AddHoldCommandResult(
								this.AddHold(
									((AddHoldCommandRequest)command).SpecifiedGuid,
									((AddHoldCommandRequest)command).Name,
									((AddHoldCommandRequest)command).DisplayName,
									((AddHoldCommandRequest)command).VerifyHoldScript,
									((AddHoldCommandRequest)command).PostHoldScript,
									((AddHoldCommandRequest)command).HoldVerifyInterval)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetHold passes HoldId, Name and DisplayName as lookup values.
					case CommandName.GetHold:
						result.Add(
							new GetHoldCommandResult(
								this.GetHold(
									((GetHoldCommandRequest)command).HoldId,
									((GetHoldCommandRequest)command).Name,
									((GetHoldCommandRequest)command).DisplayName)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both hold setters pass DisplayName, VerifyHoldScript, PostHoldScript and
					// HoldVerifyInterval after the key. They take no Name, so this path cannot
					// change a hold's Name.
					case CommandName.SetHoldByObject:
						result.Add(
							new SetHoldByObjectCommandResult(
								this.SetHoldByObject(
									((SetHoldByObjectCommandRequest)command).Hold,
									((SetHoldByObjectCommandRequest)command).DisplayName,
									((SetHoldByObjectCommandRequest)command).VerifyHoldScript,
									((SetHoldByObjectCommandRequest)command).PostHoldScript,
									((SetHoldByObjectCommandRequest)command).HoldVerifyInterval)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetHoldById:
						result.Add(
							new SetHoldByIdCommandResult(
								this.SetHoldById(
									((SetHoldByIdCommandRequest)command).HoldId,
									((SetHoldByIdCommandRequest)command).DisplayName,
									((SetHoldByIdCommandRequest)command).VerifyHoldScript,
									((SetHoldByIdCommandRequest)command).PostHoldScript,
									((SetHoldByIdCommandRequest)command).HoldVerifyInterval)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveHoldByObject:
						result.Add(
							new RemoveHoldByObjectCommandResult(
								this.RemoveHoldByObject(((RemoveHoldByObjectCommandRequest)command).Hold)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveHoldById:
						result.Add(
							new RemoveHoldByIdCommandResult(
								this.RemoveHoldById(((RemoveHoldByIdCommandRequest)command).HoldId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Releasing a hold is keyed by a batch, not by a hold: a Batch object in the
					// ByObject form and a BatchId in the ById form. Error and ErrorMessage follow
					// it. This batch is taken from the request itself, not from the batch
					// preloaded above.
					case CommandName.ReleaseHoldByObject:
						result.Add(
							new ReleaseHoldByObjectCommandResult(
								this.ReleaseHoldByObject(
									((ReleaseHoldByObjectCommandRequest)command).Batch,
									((ReleaseHoldByObjectCommandRequest)command).Error,
									((ReleaseHoldByObjectCommandRequest)command).ErrorMessage)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.ReleaseHoldById:
						result.Add(
							new ReleaseHoldByIdCommandResult(
								this.ReleaseHoldById(
									((ReleaseHoldByIdCommandRequest)command).BatchId,
									((ReleaseHoldByIdCommandRequest)command).Error,
									((ReleaseHoldByIdCommandRequest)command).ErrorMessage)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SearchManualQueue passes seven filters in this order: ItemId,
					// StepDefinitionId, the EntryDate range, UserId, DisplayField and StepId.
					case CommandName.SearchManualQueue:
						result.Add(
							new SearchManualQueueCommandResult(
								this.SearchManualQueue(
									((SearchManualQueueCommandRequest)command).ItemId,
									((SearchManualQueueCommandRequest)command).StepDefinitionId,
									((SearchManualQueueCommandRequest)command).EntryDateFrom,
									((SearchManualQueueCommandRequest)command).EntryDateTo,
									((SearchManualQueueCommandRequest)command).UserId,
									((SearchManualQueueCommandRequest)command).DisplayField,
									((SearchManualQueueCommandRequest)command).StepId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetWorkQueue passes thirty-two positional values. First come twelve values
					// ending in Set, then thirteen ending in Where, with the due date split into
					// From and To. Then come lock timestamps, deletion and hold fields, and last
					// BatchNameSet, apart from the other Set values. Because the call is
					// positional, adding a field means changing the same place in both the request
					// and the method.
					case CommandName.SetWorkQueue:
						result.Add(
							new SetWorkQueueCommandResult(
								this.SetWorkQueue(
									((SetWorkQueueCommandRequest)command).UserIdSet,
									((SetWorkQueueCommandRequest)command).WorkerIdSet,
									((SetWorkQueueCommandRequest)command).CacheDatabaseIdSet,
									((SetWorkQueueCommandRequest)command).StepIdSet,
									((SetWorkQueueCommandRequest)command).RoleIdSet,
									((SetWorkQueueCommandRequest)command).DueDateSet,
									((SetWorkQueueCommandRequest)command).StatusSet,
									((SetWorkQueueCommandRequest)command).WorkItemTypeSet,
									((SetWorkQueueCommandRequest)command).CachePathIdSet,
									((SetWorkQueueCommandRequest)command).ItemIdSet,
									((SetWorkQueueCommandRequest)command).StepActiveSet,
									((SetWorkQueueCommandRequest)command).SuspendedSet,
									((SetWorkQueueCommandRequest)command).UserIdWhere,
									((SetWorkQueueCommandRequest)command).WorkerIdWhere,
									((SetWorkQueueCommandRequest)command).CacheDatabaseIdWhere,
									((SetWorkQueueCommandRequest)command).StepIdWhere,
									((SetWorkQueueCommandRequest)command).RoleIdWhere,
									((SetWorkQueueCommandRequest)command).DueDateFromWhere,
									((SetWorkQueueCommandRequest)command).DueDateToWhere,
									((SetWorkQueueCommandRequest)command).StatusWhere,
									((SetWorkQueueCommandRequest)command).WorkItemTypeWhere,
									((SetWorkQueueCommandRequest)command).CachePathIdWhere,
									((SetWorkQueueCommandRequest)command).ItemIdWhere,
									((SetWorkQueueCommandRequest)command).StepActiveWhere,
									((SetWorkQueueCommandRequest)command).SuspendedWhere,
									((SetWorkQueueCommandRequest)command).WorkerWorkerLockTimeStamp,
									((SetWorkQueueCommandRequest)command).UserLockTimeStamp,
									((SetWorkQueueCommandRequest)command).ScheduledDeletion,
									((SetWorkQueueCommandRequest)command).HoldId,
									((SetWorkQueueCommandRequest)command).HoldStatus,
									((SetWorkQueueCommandRequest)command).ScheduledHoldVerification,
									((SetWorkQueueCommandRequest)command).BatchNameSet)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetWorkItem passes the WorkItem object and a separate Status value.
					case CommandName.SetWorkItem:
						result.Add(
							new SetWorkItemCommandResult(
								this.SetWorkItem(((SetWorkItemCommandRequest)command).WorkItem, ((SetWorkItemCommandRequest)command).Status)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// RemoveManualQueue and DeleteWorkQueue each read only ItemId from their
					// request.
					case CommandName.RemoveManualQueue:
						result.Add(
							new RemoveManualQueueCommandResult(this.RemoveManualQueue(((RemoveManualQueueCommandRequest)command).ItemId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.DeleteWorkQueue:
						result.Add(
							new DeleteWorkQueueCommandResult(this.DeleteWorkQueue(((DeleteWorkQueueCommandRequest)command).ItemId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// There are two ways to remove an endpoint. This one passes the ServiceName
					// and MachineName pair, and the next case passes an Endpoint object.
					case CommandName.RemoveServiceEndpointServiceName:
						result.Add(
							new RemoveServiceEndpointServiceNameCommandResult(
								this.RemoveServiceEndpointServiceName(
									((RemoveServiceEndpointServiceNameCommandRequest)command).ServiceName,
									((RemoveServiceEndpointServiceNameCommandRequest)command).MachineName)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveServiceEndpointServiceEndpoint:
						result.Add(
							new RemoveServiceEndpointServiceEndpointCommandResult(
								this.RemoveServiceEndpointServiceEndpoint(((RemoveServiceEndpointServiceEndpointCommandRequest)command).Endpoint)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The two step-definition adders pass the same first twelve values in the same
					// order. Only the thirteenth differs: ParameterDefinition for the serialized
					// form and ParametersList for the other.
					case CommandName.AddStepDefinitionSerializedParameter:
						result.Add(
							new AddStepDefinitionSerializedParameterCommandResult(
								this.AddStepDefinitionSerializedParameter(
									((AddStepDefinitionSerializedParameterCommandRequest)command).DefinitionBaseId,
									((AddStepDefinitionSerializedParameterCommandRequest)command).Version,
									((AddStepDefinitionSerializedParameterCommandRequest)command).Name,
									((AddStepDefinitionSerializedParameterCommandRequest)command).StepScope,
									((AddStepDefinitionSerializedParameterCommandRequest)command).StepType,
									((AddStepDefinitionSerializedParameterCommandRequest)command).SpecifiedId,
									((AddStepDefinitionSerializedParameterCommandRequest)command).Active,
									((AddStepDefinitionSerializedParameterCommandRequest)command).RoleId,
									((AddStepDefinitionSerializedParameterCommandRequest)command).ScriptBlock,
									((AddStepDefinitionSerializedParameterCommandRequest)command).Category,
									((AddStepDefinitionSerializedParameterCommandRequest)command).InitScript,
									((AddStepDefinitionSerializedParameterCommandRequest)command).UseLegacy,
									((AddStepDefinitionSerializedParameterCommandRequest)command).ParameterDefinition)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddStepDefinitionParameter:
						result.Add(
							new AddStepDefinitionParameterCommandResult(
								this.AddStepDefinitionParameter(
									((AddStepDefinitionParameterCommandRequest)command).DefinitionBaseId,
									((AddStepDefinitionParameterCommandRequest)command).Version,
									((AddStepDefinitionParameterCommandRequest)command).Name,
									((AddStepDefinitionParameterCommandRequest)command).StepScope,
									((AddStepDefinitionParameterCommandRequest)command).StepType,
									((AddStepDefinitionParameterCommandRequest)command).SpecifiedId,
									((AddStepDefinitionParameterCommandRequest)command).Active,
									((AddStepDefinitionParameterCommandRequest)command).RoleId,
									((AddStepDefinitionParameterCommandRequest)command).ScriptBlock,
									((AddStepDefinitionParameterCommandRequest)command).Category,
									((AddStepDefinitionParameterCommandRequest)command).InitScript,
									((AddStepDefinitionParameterCommandRequest)command).UseLegacy,
									((AddStepDefinitionParameterCommandRequest)command).ParametersList)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Setting and removing step definitions each pass a whole StepDefinition
					// object. There are no ById forms here.
					case CommandName.SetStepDefinition:
						result.Add(
							new SetStepDefinitionCommandResult(
								this.SetStepDefinition(((SetStepDefinitionCommandRequest)command).StepDefinition)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveStepDefinition:
						result.Add(
							new RemoveStepDefinitionCommandResult(
								this.RemoveStepDefinition(((RemoveStepDefinitionCommandRequest)command).StepDefinition)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetStepDefinition passes Id, Name and Activity as its lookup values.
					case CommandName.GetStepDefinition:
						result.Add(
							new GetStepDefinitionCommandResult(
								this.GetStepDefinition(
									((GetStepDefinitionCommandRequest)command).Id,
									((GetStepDefinitionCommandRequest)command).Name,
									((GetStepDefinitionCommandRequest)command).Activity)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// AddWorkerById passes seven values: Role, the thread and polling settings,
					// HoursToRun, and then MachineName and ServiceName.
					case CommandName.AddWorkerById:
						result.Add(
							new AddWorkerByIdCommandResult(
								this.AddWorkerById(
									((AddWorkerByIdCommandRequest)command).Role,
									((AddWorkerByIdCommandRequest)command).WorkflowThreads,
									((AddWorkerByIdCommandRequest)command).PollingInterval,
									((AddWorkerByIdCommandRequest)command).JobThreads,
									((AddWorkerByIdCommandRequest)command).HoursToRun,
									((AddWorkerByIdCommandRequest)command).MachineName,
									((AddWorkerByIdCommandRequest)command).ServiceName)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetWorker:
						result.Add(
							new GetWorkerCommandResult(
								this.GetWorker(
									((GetWorkerCommandRequest)command).Id,
									((GetWorkerCommandRequest)command).MachineName,
									((GetWorkerCommandRequest)command).ServiceName)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Setting and removing workers each pass the whole Worker object from the
					// request.
					case CommandName.SetWorker:
						result.Add(new SetWorkerCommandResult(this.SetWorker(((SetWorkerCommandRequest)command).Worker)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveWorker:
						result.Add(new RemoveWorkerCommandResult(this.RemoveWorker(((RemoveWorkerCommandRequest)command).Worker)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both sync cases forward WaitForConfirmation next to the worker reference,
					// either WorkerId or a Worker object.
					case CommandName.SyncWorkerById:
						result.Add(
							new SyncWorkerByIdCommandResult(
								this.SyncWorkerById(
									((SyncWorkerByIdCommandRequest)command).WorkerId,
									((SyncWorkerByIdCommandRequest)command).WaitForConfirmation)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SyncWorkerByObject:
						result.Add(
							new SyncWorkerByObjectCommandResult(
								this.SyncWorkerByObject(
									((SyncWorkerByObjectCommandRequest)command).Worker,
									((SyncWorkerByObjectCommandRequest)command).WaitForConfirmation)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// AddWorkflow passes SpecifiedGuid, WorkflowBaseID, Name and WorkItemType, in
					// that order.
					case CommandName.AddWorkflow:
						result.Add(
							new AddWorkflowCommandResult(
								this.AddWorkflow(
									((AddWorkflowCommandRequest)command).SpecifiedGuid,
									((AddWorkflowCommandRequest)command).WorkflowBaseID,
									((AddWorkflowCommandRequest)command).Name,
									((AddWorkflowCommandRequest)command).WorkItemType)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetWorkflowByObject:
						result.Add(
							new SetWorkflowByObjectCommandResult(
								this.SetWorkflowByObject(((SetWorkflowByObjectCommandRequest)command).Workflow)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetWorkflowById changes only FirstStepId and WorkItemType for the given
					// WorkflowId.
					case CommandName.SetWorkflowById:
						result.Add(
							new SetWorkflowByIdCommandResult(
								this.SetWorkflowById(
									((SetWorkflowByIdCommandRequest)command).WorkflowId,
									((SetWorkflowByIdCommandRequest)command).FirstStepId,
									((SetWorkflowByIdCommandRequest)command).WorkItemType)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both workflow removers forward IncludeActivitys unchanged next to the
					// workflow reference.
					case CommandName.RemoveWorkflowByObject:
						result.Add(
							new RemoveWorkflowByObjectCommandResult(
								this.RemoveWorkflowByObject(
									((RemoveWorkflowByObjectCommandRequest)command).Workflow,
									((RemoveWorkflowByObjectCommandRequest)command).IncludeActivitys)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveWorkflowById:
						result.Add(
							new RemoveWorkflowByIdCommandResult(
								this.RemoveWorkflowById(
									((RemoveWorkflowByIdCommandRequest)command).WorkflowId,
									((RemoveWorkflowByIdCommandRequest)command).IncludeActivitys)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both copy cases pass the source workflow, the CopiedName and a SpecifiedGuid
					// for the copy. The source is the WorkflowFrom object in the ByObject form and
					// a WorkflowId in the ById form.
					case CommandName.CopyWorkflowByObject:
						result.Add(
							new CopyWorkflowByObjectCommandResult(
								this.CopyWorkflowByObject(
									((CopyWorkflowByObjectCommandRequest)command).WorkflowFrom,
									((CopyWorkflowByObjectCommandRequest)command).CopiedName,
									((CopyWorkflowByObjectCommandRequest)command).SpecifiedGuid)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.CopyWorkflowById:
						result.Add(
							new CopyWorkflowByIdCommandResult(
								this.CopyWorkflowById(
									((CopyWorkflowByIdCommandRequest)command).WorkflowId,
									((CopyWorkflowByIdCommandRequest)command).CopiedName,
									((CopyWorkflowByIdCommandRequest)command).SpecifiedGuid)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Check-out, check-in and undo each forward the UserToken carried by their own
					// request. They do not use the token captured for the batch load.
					case CommandName.CheckOutWorkflowByObject:
						result.Add(
							new CheckOutWorkflowByObjectCommandResult(
								this.CheckOutWorkflowByObject(
									((CheckOutWorkflowByObjectCommandRequest)command).Workflow,
									((CheckOutWorkflowByObjectCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.CheckOutWorkflowById:
						result.Add(
							new CheckOutWorkflowByIdCommandResult(
								this.CheckOutWorkflowById(
									((CheckOutWorkflowByIdCommandRequest)command).WorkflowId,
									((CheckOutWorkflowByIdCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// InFlightStep is cast to the fully qualified
					// Capture.Core.Data.Api.Configuration.Activity before the call. The full name
					// fixes which Activity type is meant. If the request holds an object of
					// another type, this cast throws InvalidCastException as well.
					case CommandName.CheckInWorkflowByObject:
						result.Add(
							new CheckInWorkflowByObjectCommandResult(
								this.CheckInWorkflowByObject(
									((CheckInWorkflowByObjectCommandRequest)command).WorkflowCheckedOut,
									((CheckInWorkflowByObjectCommandRequest)command).UserToken,
									((CheckInWorkflowByObjectCommandRequest)command).UpdateInflight,
									(Capture.Core.Data.Api.Configuration.Activity)((CheckInWorkflowByObjectCommandRequest)command).InFlightStep)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.CheckInWorkflowById:
						result.Add(
							new CheckInWorkflowByIdCommandResult(
								this.CheckInWorkflowById(
									((CheckInWorkflowByIdCommandRequest)command).WorkflowIdCheckedOut,
									((CheckInWorkflowByIdCommandRequest)command).UserToken,
									((CheckInWorkflowByIdCommandRequest)command).UpdateInflight,
									(Capture.Core.Data.Api.Configuration.Activity)((CheckInWorkflowByIdCommandRequest)command).InFlightStep)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Undoing a check-out passes the checked-out workflow, or its WorkflowId,
					// together with the request's UserToken.
					case CommandName.UndoCheckOutWorkflowByObject:
						result.Add(
							new UndoCheckOutWorkflowByObjectCommandResult(
								this.UndoCheckOutWorkflowByObject(
									((UndoCheckOutWorkflowByObjectCommandRequest)command).WorkflowCheckedOut,
									((UndoCheckOutWorkflowByObjectCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.UndoCheckOutWorkflowById:
						result.Add(
							new UndoCheckOutWorkflowByIdCommandResult(
								this.UndoCheckOutWorkflowById(
									((UndoCheckOutWorkflowByIdCommandRequest)command).WorkflowId,
									((UndoCheckOutWorkflowByIdCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// The two AddActivity cases pass ten values in the same order after the
					// workflow reference: SpecifiedGuid, the positive and negative next
					// activities, RetryCount, DefinitionID, ActivityParameters, RoutingExpression,
					// BreakoutWorkflowId and MetaData.
					case CommandName.AddActivityByObject:
						result.Add(
							new AddActivityByObjectCommandResult(
								this.AddActivityByObject(
									((AddActivityByObjectCommandRequest)command).Workflow,
									((AddActivityByObjectCommandRequest)command).SpecifiedGuid,
									((AddActivityByObjectCommandRequest)command).PositiveNextActivity,
									((AddActivityByObjectCommandRequest)command).NegativeNextActivity,
									((AddActivityByObjectCommandRequest)command).RetryCount,
									((AddActivityByObjectCommandRequest)command).DefinitionID,
									((AddActivityByObjectCommandRequest)command).ActivityParameters,
									((AddActivityByObjectCommandRequest)command).RoutingExpression,
									((AddActivityByObjectCommandRequest)command).BreakoutWorkflowId,
									((AddActivityByObjectCommandRequest)command).MetaData)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddActivityById:
						result.Add(
							new AddActivityByIdCommandResult(
								this.AddActivityById(
									((AddActivityByIdCommandRequest)command).WorkflowId,
									((AddActivityByIdCommandRequest)command).SpecifiedGuid,
									((AddActivityByIdCommandRequest)command).PositiveNextActivity,
									((AddActivityByIdCommandRequest)command).NegativeNextActivity,
									((AddActivityByIdCommandRequest)command).RetryCount,
									((AddActivityByIdCommandRequest)command).DefinitionID,
									((AddActivityByIdCommandRequest)command).ActivityParameters,
									((AddActivityByIdCommandRequest)command).RoutingExpression,
									((AddActivityByIdCommandRequest)command).BreakoutWorkflowId,
									((AddActivityByIdCommandRequest)command).MetaData)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both activity getters pass Name and Id after the workflow reference, so a
					// lookup can be made by either value.
					case CommandName.GetActivityByObject:
						result.Add(
							new GetActivityByObjectCommandResult(
								this.GetActivityByObject(
									((GetActivityByObjectCommandRequest)command).Workflow,
									((GetActivityByObjectCommandRequest)command).Name,
									((GetActivityByObjectCommandRequest)command).Id)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetActivityById:
						result.Add(
							new GetActivityByIdCommandResult(
								this.GetActivityById(
									((GetActivityByIdCommandRequest)command).WorkflowId,
									((GetActivityByIdCommandRequest)command).Name,
									((GetActivityByIdCommandRequest)command).Id)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetActivityByObject:
						result.Add(
							new SetActivityByObjectCommandResult(
								this.SetActivityByObject(((SetActivityByObjectCommandRequest)command).Activity)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetActivityById uses a different positional order from the adders:
					// DefinitionID comes before RetryCount, and MetaData comes before
					// ActivityParameters. It has no BreakoutWorkflowId. Copying an argument list
					// from an AddActivity case would misplace these values.
					case CommandName.SetActivityById:
						result.Add(
							new SetActivityByIdCommandResult(
								this.SetActivityById(
									((SetActivityByIdCommandRequest)command).ActivityId,
									((SetActivityByIdCommandRequest)command).PositiveNextActivity,
									((SetActivityByIdCommandRequest)command).NegativeNextActivity,
									((SetActivityByIdCommandRequest)command).DefinitionID,
									((SetActivityByIdCommandRequest)command).RetryCount,
									((SetActivityByIdCommandRequest)command).MetaData,
									((SetActivityByIdCommandRequest)command).ActivityParameters,
									((SetActivityByIdCommandRequest)command).RoutingExpression)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Removing an activity passes either the Activity object or its ActivityId,
					// and no Permanent flag is forwarded.
					case CommandName.RemoveActivityByObject:
						result.Add(
							new RemoveActivityByObjectCommandResult(
								this.RemoveActivityByObject(((RemoveActivityByObjectCommandRequest)command).Activity)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveActivityById:
						result.Add(
							new RemoveActivityByIdCommandResult(
								this.RemoveActivityById(((RemoveActivityByIdCommandRequest)command).ActivityId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Interval schedule commands start here. The adders pass the schedule
					// reference, then Interval, then SpecifiedId. The getters need only the
					// schedule reference.
					case CommandName.AddJobScheduleIntervalByObject:
						result.Add(
							new AddJobScheduleIntervalByObjectCommandResult(
								this.AddJobScheduleIntervalByObject(
									((AddJobScheduleIntervalByObjectCommandRequest)command).JobSchedule,
									((AddJobScheduleIntervalByObjectCommandRequest)command).Interval,
									((AddJobScheduleIntervalByObjectCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddJobScheduleIntervalById:
						result.Add(
							new AddJobScheduleIntervalByIdCommandResult(
								this.AddJobScheduleIntervalById(
									((AddJobScheduleIntervalByIdCommandRequest)command).JobScheduleId,
									((AddJobScheduleIntervalByIdCommandRequest)command).Interval,
									((AddJobScheduleIntervalByIdCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleIntervalByObject:
						result.Add(
							new GetJobScheduleIntervalByObjectCommandResult(
								this.GetJobScheduleIntervalByObject(((GetJobScheduleIntervalByObjectCommandRequest)command).JobSchedule)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleIntervalById:
						result.Add(
							new GetJobScheduleIntervalByIdCommandResult(
								this.GetJobScheduleIntervalById(((GetJobScheduleIntervalByIdCommandRequest)command).JobScheduleId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetJobScheduleIntervalByObject:
						result.Add(
							new SetJobScheduleIntervalByObjectCommandResult(
								this.SetJobScheduleIntervalByObject(
									((SetJobScheduleIntervalByObjectCommandRequest)command).JobScheduleInterval)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetJobScheduleIntervalById changes only Interval for the given Id.
					case CommandName.SetJobScheduleIntervalById:
						result.Add(
							new SetJobScheduleIntervalByIdCommandResult(
								this.SetJobScheduleIntervalById(
									((SetJobScheduleIntervalByIdCommandRequest)command).Id,
									((SetJobScheduleIntervalByIdCommandRequest)command).Interval)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Both interval removers forward Permanent after the schedule reference.
					case CommandName.RemoveJobScheduleIntervalByObject:
						result.Add(
							new RemoveJobScheduleIntervalByObjectCommandResult(
								this.RemoveJobScheduleIntervalByObject(
									((RemoveJobScheduleIntervalByObjectCommandRequest)command).JobScheduleInterval,
									((RemoveJobScheduleIntervalByObjectCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleIntervalById:
						result.Add(
							new RemoveJobScheduleIntervalByIdCommandResult(
								this.RemoveJobScheduleIntervalById(
									((RemoveJobScheduleIntervalByIdCommandRequest)command).Id,
									((RemoveJobScheduleIntervalByIdCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Monthly schedules carry Day and a separate LastDay value, and both are
					// passed to the adders before SpecifiedId. Case order has no effect on which
					// case runs, so the ById setter can appear before the ByObject setter here.
					case CommandName.AddJobScheduleMonthlyByObject:
						result.Add(
							new AddJobScheduleMonthlyByObjectCommandResult(
								this.AddJobScheduleMonthlyByObject(
									((AddJobScheduleMonthlyByObjectCommandRequest)command).JobSchedule,
									((AddJobScheduleMonthlyByObjectCommandRequest)command).Day,
									((AddJobScheduleMonthlyByObjectCommandRequest)command).LastDay,
									((AddJobScheduleMonthlyByObjectCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddJobScheduleMonthlyById:
						result.Add(
							new AddJobScheduleMonthlyByIdCommandResult(
								this.AddJobScheduleMonthlyById(
									((AddJobScheduleMonthlyByIdCommandRequest)command).JobScheduleId,
									((AddJobScheduleMonthlyByIdCommandRequest)command).Day,
									((AddJobScheduleMonthlyByIdCommandRequest)command).LastDay,
									((AddJobScheduleMonthlyByIdCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleMonthlyByObject:
						result.Add(
							new GetJobScheduleMonthlyByObjectCommandResult(
								this.GetJobScheduleMonthlyByObject(((GetJobScheduleMonthlyByObjectCommandRequest)command).JobSchedule)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleMonthlyById:
						result.Add(
							new GetJobScheduleMonthlyByIdCommandResult(
								this.GetJobScheduleMonthlyById(((GetJobScheduleMonthlyByIdCommandRequest)command).JobScheduleId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetJobScheduleMonthlyById passes Id, Day and LastDay, and has no
					// SpecifiedId.
					case CommandName.SetJobScheduleMonthlyById:
						result.Add(
							new SetJobScheduleMonthlyByIdCommandResult(
								this.SetJobScheduleMonthlyById(
									((SetJobScheduleMonthlyByIdCommandRequest)command).Id,
									((SetJobScheduleMonthlyByIdCommandRequest)command).Day,
									((SetJobScheduleMonthlyByIdCommandRequest)command).LastDay)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetJobScheduleMonthlyByObject:
						result.Add(
							new SetJobScheduleMonthlyByObjectCommandResult(
								this.SetJobScheduleMonthlyByObject(((SetJobScheduleMonthlyByObjectCommandRequest)command).JobScheduleMonthly)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleMonthlyByObject:
						result.Add(
							new RemoveJobScheduleMonthlyByObjectCommandResult(
								this.RemoveJobScheduleMonthlyByObject(
									((RemoveJobScheduleMonthlyByObjectCommandRequest)command).JobScheduleMonthly,
									((RemoveJobScheduleMonthlyByObjectCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleMonthlyById:
						result.Add(
							new RemoveJobScheduleMonthlyByIdCommandResult(
								this.RemoveJobScheduleMonthlyById(
									((RemoveJobScheduleMonthlyByIdCommandRequest)command).Id,
									((RemoveJobScheduleMonthlyByIdCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// Weekly schedules carry one DayOfWeek value. The adders pass it between the
					// schedule reference and SpecifiedId.
					case CommandName.AddJobScheduleWeeklyByObject:
						result.Add(
							new AddJobScheduleWeeklyByObjectCommandResult(
								this.AddJobScheduleWeeklyByObject(
									((AddJobScheduleWeeklyByObjectCommandRequest)command).JobSchedule,
									((AddJobScheduleWeeklyByObjectCommandRequest)command).DayOfWeek,
									((AddJobScheduleWeeklyByObjectCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.AddJobScheduleWeeklyById:
						result.Add(
							new AddJobScheduleWeeklyByIdCommandResult(
								this.AddJobScheduleWeeklyById(
									((AddJobScheduleWeeklyByIdCommandRequest)command).JobScheduleId,
									((AddJobScheduleWeeklyByIdCommandRequest)command).DayOfWeek,
									((AddJobScheduleWeeklyByIdCommandRequest)command).SpecifiedId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleWeeklyByObject:
						result.Add(
							new GetJobScheduleWeeklyByObjectCommandResult(
								this.GetJobScheduleWeeklyByObject(((GetJobScheduleWeeklyByObjectCommandRequest)command).JobSchedule)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetJobScheduleWeeklyById:
						result.Add(
							new GetJobScheduleWeeklyByIdCommandResult(
								this.GetJobScheduleWeeklyById(((GetJobScheduleWeeklyByIdCommandRequest)command).JobScheduleId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetJobScheduleWeeklyByObject:
						result.Add(
							new SetJobScheduleWeeklyByObjectCommandResult(
								this.SetJobScheduleWeeklyByObject(
									((SetJobScheduleWeeklyByObjectCommandRequest)command).JobScheduleWeekly)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetJobScheduleWeeklyById changes only DayOfWeek.
					case CommandName.SetJobScheduleWeeklyById:
						result.Add(
							new SetJobScheduleWeeklyByIdCommandResult(
								this.SetJobScheduleWeeklyById(
									((SetJobScheduleWeeklyByIdCommandRequest)command).Id,
									((SetJobScheduleWeeklyByIdCommandRequest)command).DayOfWeek)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleWeeklyByObject:
						result.Add(
							new RemoveJobScheduleWeeklyByObjectCommandResult(
								this.RemoveJobScheduleWeeklyByObject(
									((RemoveJobScheduleWeeklyByObjectCommandRequest)command).JobScheduleWeekly,
									((RemoveJobScheduleWeeklyByObjectCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveJobScheduleWeeklyById:
						result.Add(
							new RemoveJobScheduleWeeklyByIdCommandResult(
								this.RemoveJobScheduleWeeklyById(
									((RemoveJobScheduleWeeklyByIdCommandRequest)command).Id,
									((RemoveJobScheduleWeeklyByIdCommandRequest)command).Permanent)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// InsertLogEntry passes eight values in this order: EntryDate, Level, Message,
					// MachineName, ServiceName, ServiceType, Code, Cluster.
					case CommandName.InsertLogEntry:
						result.Add(
							new InsertLogEntryCommandResult(
								this.InsertLogEntry(
									((InsertLogEntryCommandRequest)command).EntryDate,
									((InsertLogEntryCommandRequest)command).Level,
									((InsertLogEntryCommandRequest)command).Message,
									((InsertLogEntryCommandRequest)command).MachineName,
									((InsertLogEntryCommandRequest)command).ServiceName,
									((InsertLogEntryCommandRequest)command).ServiceType,
									((InsertLogEntryCommandRequest)command).Code,
									((InsertLogEntryCommandRequest)command).Cluster)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetLogs passes StartRange and EndRange unchanged.
					case CommandName.GetLogs:
						result.Add(
							new GetLogsCommandResult(
								this.GetLogs(((GetLogsCommandRequest)command).StartRange, ((GetLogsCommandRequest)command).EndRange)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// CommitBatch receives the batch preloaded before the loop, not one looked up
					// from this request's BatchId. Only UserToken is read from the request. If no
					// batch was loaded, the method receives null.
					case CommandName.CommitBatch:
						result.Add(new CommitBatchCommandResult(this.CommitBatch(batch, ((CommitBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// DeleteBatch, GetBatch and GetBatches pass their request's own BatchId and
					// UserToken. They neither use nor change the preloaded batch. A GetBatch here
					// is a separate call whose result is added to the list.
					case CommandName.DeleteBatch:
						result.Add(
							new DeleteBatchCommandResult(
								this.DeleteBatch(((DeleteBatchCommandRequest)command).BatchId, ((DeleteBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetBatch:
						result.Add(
							new GetBatchCommandResult(
								this.GetBatch(((GetBatchCommandRequest)command).BatchId, ((GetBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetBatches:
						result.Add(
							new GetBatchesCommandResult(
								this.GetBatches(((GetBatchesCommandRequest)command).BatchId, ((GetBatchesCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// LockBatch passes BatchId, LockWorker and UserToken from its own request.
					case CommandName.LockBatch:
						result.Add(
							new LockBatchCommandResult(
								this.LockBatch(
									((LockBatchCommandRequest)command).BatchId,
									((LockBatchCommandRequest)command).LockWorker,
									((LockBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SaveBatch is given the same Batch reference that CommitBatch and SetBatch
					// receive. For example, in [SetBatch, SaveBatch] both calls get that one
					// object, and SaveBatch runs second.
					case CommandName.SaveBatch:
						result.Add(new SaveBatchCommandResult(this.SaveBatch(batch, ((SaveBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// SetBatch passes the preloaded batch first, then seven values from the
					// request. UserToken is the fourth argument, between DueDate and HoldId.
					case CommandName.SetBatch:
						result.Add(
							new SetBatchCommandResult(
								this.SetBatch(
									batch,
									((SetBatchCommandRequest)command).Status,
									((SetBatchCommandRequest)command).StepId,
									((SetBatchCommandRequest)command).DueDate,
									((SetBatchCommandRequest)command).UserToken,
									((SetBatchCommandRequest)command).HoldId,
									((SetBatchCommandRequest)command).HoldStatus,
									((SetBatchCommandRequest)command).ScheduledHoldVerification)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// TryGetManualBatch, UnlockBatch and KeepBatchAlive each use their own
					// request's BatchId, not the preloaded batch.
					case CommandName.TryGetManualBatch:
						result.Add(
							new TryGetManualBatchCommandResult(
								this.TryGetManualBatch(
									((TryGetManualBatchCommandRequest)command).BatchId,
									((TryGetManualBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// UnlockBatch passes separate UnlockWorker and UnlockUser values ahead of
					// UserToken.
					case CommandName.UnlockBatch:
						result.Add(
							new UnlockBatchCommandResult(
								this.UnlockBatch(
									((UnlockBatchCommandRequest)command).BatchId,
									((UnlockBatchCommandRequest)command).UnlockWorker,
									((UnlockBatchCommandRequest)command).UnlockUser,
									((UnlockBatchCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.KeepBatchAlive:
						result.Add(
							new KeepBatchAliveCommandResult(
								this.KeepBatchAlive(((KeepBatchAliveCommandRequest)command).BatchId, ((KeepBatchAliveCommandRequest)command).UserToken)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetWorkflowLite and GetWorkflow read the same four properties in the same
					// order: Id, Name, Version, IncludePending.
					case CommandName.GetWorkflowLite:
						result.Add(
							new GetWorkflowLiteCommandResult(
								this.GetWorkflowLite(
									((GetWorkflowLiteCommandRequest)command).Id,
									((GetWorkflowLiteCommandRequest)command).Name,
									((GetWorkflowLiteCommandRequest)command).Version,
									((GetWorkflowLiteCommandRequest)command).IncludePending)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetWorkflow:
						result.Add(
							new GetWorkflowCommandResult(
								this.GetWorkflow(
									((GetWorkflowCommandRequest)command).Id,
									((GetWorkflowCommandRequest)command).Name,
									((GetWorkflowCommandRequest)command).Version,
									((GetWorkflowCommandRequest)command).IncludePending)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetActivities receives the StepIds collection from the request as it is.
					case CommandName.GetActivities:
						result.Add(new GetActivitiesCommandResult(GetActivities(((GetActivitiesCommandRequest)command).StepIds)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetDatabaseInformation reads nothing from its request.
					case CommandName.GetDatabaseInformation:
						result.Add(new GetDatabaseInformationCommandResult(this.GetDatabaseInformation()));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetRole passes Id and Name, and SetRole passes a whole Role object.
					case CommandName.GetRole:
						result.Add(new GetRoleCommandResult(this.GetRole(((GetRoleCommandRequest)command).Id, ((GetRoleCommandRequest)command).Name)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetRole:
						result.Add(new SetRoleCommandResult(this.SetRole(((SetRoleCommandRequest)command).Role)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// AddRole's positional order puts Name third, between DefaultPollingInterval
					// and DefaultJobThreads.
					case CommandName.AddRole:
						result.Add(
							new AddRoleCommandResult(
								this.AddRole(
									((AddRoleCommandRequest)command).DefaultWorkflowThreads,
									((AddRoleCommandRequest)command).DefaultPollingInterval,
									((AddRoleCommandRequest)command).Name,
									((AddRoleCommandRequest)command).DefaultJobThreads)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.RemoveRole:
						result.Add(new RemoveRoleCommandResult(this.RemoveRole(((RemoveRoleCommandRequest)command).Role)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// AddServiceEndpointExplicit passes MachineName, ServiceName and
					// TempDirectory.
					case CommandName.AddServiceEndpointExplicit:
						result.Add(
							new AddServiceEndpointExplicitCommandResult(
								this.AddServiceEndpointExplicit(
									((AddServiceEndpointExplicitCommandRequest)command).MachineName,
									((AddServiceEndpointExplicitCommandRequest)command).ServiceName,
									((AddServiceEndpointExplicitCommandRequest)command).TempDirectory)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetServiceEndpoint passes Id, MachineName and ServiceName as lookup values.
					// SetServiceEndpoint passes a whole Endpoint object.
					case CommandName.GetServiceEndpoint:
						result.Add(
							new GetServiceEndpointCommandResult(
								this.GetServiceEndpoint(
									((GetServiceEndpointCommandRequest)command).Id,
									((GetServiceEndpointCommandRequest)command).MachineName,
									((GetServiceEndpointCommandRequest)command).ServiceName)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.SetServiceEndpoint:
						result.Add(
							new SetServiceEndpointCommandResult(this.SetServiceEndpoint(((SetServiceEndpointCommandRequest)command).Endpoint)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					// GetManualQueueDefinitions reads nothing from its request.
					// GetManualQueueDelta forwards only HighestId.
					case CommandName.GetManualQueueDefinitions:
						result.Add(new GetManualQueueDefinitionsCommandResult(this.GetManualQueueDefinitions()));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
					case CommandName.GetManualQueueDelta:
						result.Add(
							new GetManualQueueDeltaCommandResult(
								this.GetManualQueueDelta(((GetManualQueueDeltaCommandRequest)command).HighestId)));
						needToStop = result.Last().OperationResult.State != OperationState.Success;
						break;
				}
			}

			// The list is returned even when commands failed. Callers find failures by checking
			// each entry's OperationResult.State. After an early stop, the last entry is the
			// failing command.
			return result;
		}
	}
}
