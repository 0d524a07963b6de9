-- The Capture core database: the tables that ManagementDB writes and the procedures that CoreDB and
-- SystemDirectiveLogic run. Enum columns hold the numbers of Capture.Core.Data.Contracts:
-- ItemStatus (Created 6, Active 1, Complete 5, Manual 10, Hold 11, Error 100), WorkItemType (Batch 0),
-- JobType, JobScope (tinyint), HoldStatus (tinyint). LockWorkerID -1 = locked by a user, not a worker.

CREATE TABLE Roles (ID uniqueidentifier PRIMARY KEY, Name nvarchar(255), DefaultActivityProcessThreads int DEFAULT 1, DefaultJobThreads int DEFAULT 1, DefaultPollInterval int DEFAULT 5)
CREATE TABLE Workers (ID int IDENTITY(1,1) PRIMARY KEY, MachineName nvarchar(255) NOT NULL, ServiceName nvarchar(255) NOT NULL, RoleID uniqueidentifier, Threads smallint DEFAULT 1, JobThreads smallint DEFAULT 1,
    PollInterval int DEFAULT 5, Profile nvarchar(max), LastContact datetime, CONSTRAINT MachineName_ServiceName UNIQUE (MachineName, ServiceName))
CREATE TABLE ServiceEndpoints (ID int IDENTITY(1,1) PRIMARY KEY, MachineName nvarchar(255), ServiceName nvarchar(255), TempDirectory nvarchar(max), MonitorDatabaseID int)
CREATE TABLE Users (ID int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(255) NOT NULL UNIQUE)
CREATE TABLE ActivityDefinitions (ID uniqueidentifier PRIMARY KEY, DefinitionBaseId uniqueidentifier, RoleID uniqueidentifier, Version int DEFAULT 1, Name nvarchar(255), ActivityScope tinyint DEFAULT 0,
    ParameterDefinition nvarchar(max), ScriptBlock nvarchar(max), ActivityType tinyint DEFAULT 0, Active bit DEFAULT 1, Category nvarchar(255), InitScript nvarchar(max), UseLegacy bit DEFAULT 0)
CREATE TABLE ActivityProcesses (ID uniqueidentifier PRIMARY KEY, BaseId uniqueidentifier, Version int DEFAULT 1, CheckOutUserId int, Name nvarchar(255), ItemType tinyint DEFAULT 0, FirstActivityID uniqueidentifier)
CREATE TABLE Activities (ID uniqueidentifier PRIMARY KEY, ActivityProcessID uniqueidentifier, RoutingExpression nvarchar(max), PositiveNextActivity uniqueidentifier, NegativeNextActivity uniqueidentifier,
    RetryCount smallint DEFAULT 0, DefinitionID uniqueidentifier, ActivityParameters nvarchar(max), MetaData nvarchar(max), IncrementBatch bit DEFAULT 0)
CREATE TABLE ManualQueueColumns (Id int IDENTITY(1,1) PRIMARY KEY, ActivityDefID uniqueidentifier NOT NULL, ColumnIndex int NOT NULL, InternalName nvarchar(255), DisplayName nvarchar(255), Formula nvarchar(max), DataType nvarchar(255))
CREATE TABLE Common_Scripts (ID uniqueidentifier PRIMARY KEY, BaseId uniqueidentifier, Name nvarchar(255), ScriptBlock nvarchar(max), WorkerId int DEFAULT 0, Active bit DEFAULT 1)
CREATE TABLE Jobs_JobScripts (ID uniqueidentifier PRIMARY KEY, BaseId uniqueidentifier, OriginalId uniqueidentifier, ParameterDefinition nvarchar(max), IsChildScript bit DEFAULT 0, UseLegacy bit DEFAULT 0,
    Name nvarchar(255), DisplayName nvarchar(255), Script nvarchar(max), JobScope tinyint DEFAULT 0, JobType tinyint DEFAULT 0, Version int DEFAULT 1, CheckedOutUserId int DEFAULT 0, Deleted bit DEFAULT 0)
CREATE TABLE Jobs_JobSchedules (ID uniqueidentifier PRIMARY KEY, Name nvarchar(255), DisplayName nvarchar(255), Description nvarchar(max), Deleted bit DEFAULT 0, SystemCreated bit DEFAULT 0)
CREATE TABLE Jobs_JobSchedulesDaily (ID uniqueidentifier PRIMARY KEY, StartTime bigint, EndTime bigint, Deleted bit DEFAULT 0, ParentJobScheduleId uniqueidentifier)
CREATE TABLE Jobs_JobSchedulesInterval (ID uniqueidentifier PRIMARY KEY, Interval bigint, Deleted bit DEFAULT 0, ParentJobScheduleId uniqueidentifier)
CREATE TABLE Jobs_JobSchedulesMonthly (ID uniqueidentifier PRIMARY KEY, Day int, LastDay bit DEFAULT 0, Deleted bit DEFAULT 0, ParentJobScheduleId uniqueidentifier)
CREATE TABLE Jobs_JobSchedulesWeekly (ID uniqueidentifier PRIMARY KEY, DayOfWeek tinyint, Deleted bit DEFAULT 0, ParentJobScheduleId uniqueidentifier)
CREATE TABLE ScheduledJobs (Id uniqueidentifier PRIMARY KEY, Name nvarchar(255), DisplayName nvarchar(255), JobScriptId uniqueidentifier, JobScriptName nvarchar(255), JobScheduleId uniqueidentifier,
    ScriptBlock nvarchar(max), Limiter nvarchar(255), JobScope tinyint, JobType tinyint, Parameters nvarchar(max), NextRuntime datetime NOT NULL, LastRuntime datetime, Enabled bit DEFAULT 1,
    SystemCreated bit DEFAULT 0, Status tinyint DEFAULT 0, Lock int, WorkerChildId uniqueidentifier)
CREATE TABLE WorkQueue (ItemID uniqueidentifier PRIMARY KEY, BatchName nvarchar(255), ItemType tinyint DEFAULT 0, ActivityID uniqueidentifier, RoleID uniqueidentifier, Status tinyint DEFAULT 6,
    DueDate datetime NOT NULL, CacheDatabase int, CachePathID int, LockUserID int, LockWorkerID int, LockWorkerChildId uniqueidentifier, UserToken nvarchar(255), ActivityActive bit DEFAULT 1,
    Suspended bit DEFAULT 0, WorkerLockTimeStamp datetime, UserLockTimeStamp datetime, ScheduledDeletion datetime, HoldID uniqueidentifier, HoldStatus tinyint, ScheduledHoldVerification datetime)
CREATE TABLE ItemErrors (ID int IDENTITY(1,1) PRIMARY KEY, ItemID uniqueidentifier, ActivityID uniqueidentifier, ErrorMessage nvarchar(max), WorkerID int, ErrorDate datetime DEFAULT (GETUTCDATE()))
CREATE TABLE ManualQueue (ID int IDENTITY(1,1) PRIMARY KEY, ItemID uniqueidentifier NOT NULL, ActivityDefID uniqueidentifier, ActivityID uniqueidentifier, EntryDate datetime DEFAULT (GETUTCDATE()), UserID int,
    UserToken nvarchar(255), IdentityTokenAllowlist nvarchar(max), NVarChar1 nvarchar(255), NVarChar2 nvarchar(255), NVarChar3 nvarchar(255), NVarChar4 nvarchar(255), NVarChar5 nvarchar(255),
    NVarChar6 nvarchar(255), NVarChar7 nvarchar(255), NVarChar8 nvarchar(255), NVarChar9 nvarchar(255))
CREATE TABLE Holds (Id uniqueidentifier PRIMARY KEY, Name nvarchar(255), DisplayName nvarchar(255), VerifyHoldScriptBlock nvarchar(max), PostHoldScriptBlock nvarchar(max), VerifyInterval bigint DEFAULT 0)
CREATE TABLE SystemDirectives (Id int IDENTITY(1,1) PRIMARY KEY, Target nvarchar(255), Action nvarchar(255), Parameters nvarchar(max), Status nvarchar(255), Received bit DEFAULT 0, Message nvarchar(max),
    Created datetime DEFAULT (GETUTCDATE()))
CREATE TABLE Logs (id int IDENTITY(1,1) PRIMARY KEY, entryDate datetime, level nvarchar(50), message nvarchar(max), MachineName nvarchar(255), ServiceType nvarchar(255), ServiceName nvarchar(255), code int, cluster nvarchar(255))

-- What the core service's batch entry looks up: the role "Activity Processing" and the process "Entry Process".
INSERT INTO Roles (ID, Name) VALUES ('3c1f5e0a-0000-4000-8000-000000000001', 'Activity Processing')
INSERT INTO ActivityDefinitions (ID, DefinitionBaseId, RoleID, Name, ScriptBlock, InitScript) VALUES ('3c1f5e0a-0000-4000-8000-000000000002', '3c1f5e0a-0000-4000-8000-000000000002', '3c1f5e0a-0000-4000-8000-000000000001', 'Entry', '', '')
INSERT INTO ActivityProcesses (ID, BaseId, Name, FirstActivityID) VALUES ('3c1f5e0a-0000-4000-8000-000000000003', '3c1f5e0a-0000-4000-8000-000000000003', 'Entry Process', '3c1f5e0a-0000-4000-8000-000000000004')
INSERT INTO Activities (ID, ActivityProcessID, DefinitionID) VALUES ('3c1f5e0a-0000-4000-8000-000000000004', '3c1f5e0a-0000-4000-8000-000000000003', '3c1f5e0a-0000-4000-8000-000000000002')
GO

CREATE TYPE GuidList AS TABLE (GUID uniqueidentifier)
GO
CREATE TYPE ActivityProcessNameList AS TABLE (ActivityProcessName nvarchar(255))
GO
CREATE TYPE ManualQueueRecord AS TABLE (ItemID uniqueidentifier, StepDefinitionID uniqueidentifier, NVarChar1 nvarchar(255), NVarChar2 nvarchar(255), NVarChar3 nvarchar(255),
    NVarChar4 nvarchar(255), NVarChar5 nvarchar(255), NVarChar6 nvarchar(255), NVarChar7 nvarchar(255), NVarChar8 nvarchar(255), NVarChar9 nvarchar(255))
GO

-------------------------------------------------------------------------------- configuration

CREATE PROCEDURE GetRoles AS
SELECT Name, ID, DefaultActivityProcessThreads, DefaultJobThreads, DefaultPollInterval FROM Roles ORDER BY Name
GO
CREATE PROCEDURE GetWorkers AS
SELECT ID, MachineName, ServiceName, RoleID, Threads, JobThreads, PollInterval, Profile FROM Workers ORDER BY ID
GO
CREATE PROCEDURE AddWorker @MachineName nvarchar(255), @ServiceName nvarchar(255), @RoleName nvarchar(255), @Threads smallint = 1, @PollInterval int = 5 AS
BEGIN
    INSERT INTO Workers (MachineName, ServiceName, RoleID, Threads, PollInterval)
    VALUES (@MachineName, @ServiceName, (SELECT TOP 1 ID FROM Roles WHERE Name = @RoleName OR CAST(ID AS nvarchar(36)) = @RoleName), @Threads, @PollInterval)
    SELECT SCOPE_IDENTITY() AS ID
END
GO
CREATE PROCEDURE SaveWorker @MachineName nvarchar(255), @ServiceName nvarchar(255), @RoleID uniqueidentifier, @Threads smallint = 1, @PollInterval int = 5 AS
UPDATE Workers SET RoleID = @RoleID, Threads = @Threads, PollInterval = @PollInterval WHERE MachineName = @MachineName AND ServiceName = @ServiceName
GO
CREATE PROCEDURE Worker_UpdateLastContact @MachineName nvarchar(255) AS
UPDATE Workers SET LastContact = GETUTCDATE() WHERE MachineName = @MachineName
GO
CREATE PROCEDURE GetServiceEndpoints AS
SELECT ID, MachineName, ServiceName, TempDirectory FROM ServiceEndpoints ORDER BY ID
GO
CREATE PROCEDURE GetUsers AS
SELECT ID, Name FROM Users ORDER BY ID
GO
CREATE PROCEDURE Common_GetCommonScripts AS
SELECT ID AS Id, BaseId, ISNULL(Name, '') AS Name, ISNULL(ScriptBlock, '') AS ScriptBlock, WorkerId, Active FROM Common_Scripts
GO
CREATE PROCEDURE GetSystemDirectives @target nvarchar(255) = NULL, @received bit = NULL AS
SELECT Id, Target, Action, Parameters, Status, Received, Message FROM SystemDirectives
WHERE (@target IS NULL OR Target = @target) AND (@received IS NULL OR Received = @received) ORDER BY Id
GO
CREATE PROCEDURE AddSystemDirective @target nvarchar(255), @action nvarchar(255), @parameters nvarchar(max) = NULL, @status nvarchar(255) = '', @received bit = 0, @message nvarchar(max) = '' AS
INSERT INTO SystemDirectives (Target, Action, Parameters, Status, Received, Message) VALUES (@target, @action, @parameters, @status, @received, @message)
GO
CREATE PROCEDURE SetSystemDirective @id int, @status nvarchar(255) = NULL, @received bit = NULL, @message nvarchar(max) = NULL AS
UPDATE SystemDirectives SET Status = ISNULL(@status, Status), Received = ISNULL(@received, Received), Message = ISNULL(@message, Message) WHERE Id = @id
GO

-------------------------------------------------------------------------------- workflow design

CREATE PROCEDURE GetActivityProcesses AS
BEGIN
    SELECT p.ID, p.BaseId, p.Version, p.Name, p.ItemType, p.FirstActivityID, p.CheckOutUserId, u.Name AS CheckOutUserToken
    FROM ActivityProcesses p LEFT JOIN Users u ON u.ID = p.CheckOutUserId
    SELECT a.ActivityProcessID, a.ID, a.RetryCount, a.RoutingExpression, a.PositiveNextActivity, a.NegativeNextActivity, a.DefinitionID, a.ActivityParameters, d.Name, a.MetaData, a.IncrementBatch
    FROM Activities a LEFT JOIN ActivityDefinitions d ON d.ID = a.DefinitionID
END
GO
CREATE PROCEDURE GetActivityProcessCount AS
SELECT COUNT(*) FROM ActivityProcesses
GO
CREATE PROCEDURE GetActivities @activityIds GuidList READONLY AS
SELECT ID, ActivityProcessID, RetryCount, RoutingExpression, PositiveNextActivity, NegativeNextActivity, DefinitionID, ActivityParameters, MetaData
FROM Activities WHERE ID IN (SELECT GUID FROM @activityIds)
GO
CREATE PROCEDURE DeleteActivityProcess @ActivityProcessId uniqueidentifier, @RemoveActivities bit = 0 AS
BEGIN
    IF @RemoveActivities = 1
        DELETE FROM Activities WHERE ActivityProcessID = @ActivityProcessId
    DELETE FROM ActivityProcesses WHERE ID = @ActivityProcessId
END
GO
CREATE PROCEDURE CheckOutActivityProcess @ActivityProcessId uniqueidentifier, @UserToken nvarchar(255) AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Users WHERE Name = @UserToken)
        INSERT INTO Users (Name) VALUES (@UserToken)
    DECLARE @UserTokenId int = (SELECT ID FROM Users WHERE Name = @UserToken)
    UPDATE ActivityProcesses SET CheckOutUserId = @UserTokenId
    WHERE ID = @ActivityProcessId AND (CheckOutUserId IS NULL OR CheckOutUserId = @UserTokenId)
    IF @@ROWCOUNT > 0
        SELECT @UserTokenId AS UserTokenId
END
GO
-- Moves the items at an activity of the old process to the new first activity, and to its role.
CREATE PROCEDURE UpdateInflightBatches @OldActivityProcessId uniqueidentifier, @NewActivityId uniqueidentifier AS
BEGIN
    DECLARE @NewRole uniqueidentifier = (SELECT d.RoleID FROM Activities a JOIN ActivityDefinitions d ON d.ID = a.DefinitionID WHERE a.ID = @NewActivityId)
    UPDATE WorkQueue SET ActivityID = @NewActivityId, RoleID = ISNULL(@NewRole, RoleID)
    WHERE ActivityID IN (SELECT ID FROM Activities WHERE ActivityProcessID = @OldActivityProcessId)
    IF @@ROWCOUNT > 0
        SELECT @NewActivityId AS ActivityId
END
GO
CREATE PROCEDURE GetActivityDefinitions AS
BEGIN
    SELECT ID, CAST(ISNULL(DefinitionBaseId, ID) AS uniqueidentifier) AS DefinitionBaseID, RoleID, ISNULL(Version, 1) AS Version, Name, ActivityScope, ParameterDefinition, ScriptBlock, ActivityType, Category, Active,
        ISNULL(InitScript, '') AS InitScript, UseLegacy
    FROM ActivityDefinitions
    SELECT Id, InternalName, DisplayName, Formula, ColumnIndex, ActivityDefID, DataType FROM ManualQueueColumns ORDER BY ColumnIndex
END
GO
CREATE PROCEDURE GetManualQueueColumns AS
SELECT Id, InternalName, DisplayName, Formula, ColumnIndex, ActivityDefID, DataType FROM ManualQueueColumns ORDER BY ActivityDefID, ColumnIndex
GO
CREATE PROCEDURE InsertManualQueueColumn @ActivityDefID uniqueidentifier, @ColumnIndex int, @InternalName nvarchar(255), @DisplayName nvarchar(255) = NULL, @Formula nvarchar(max) = NULL, @DataType nvarchar(255) = NULL AS
BEGIN
    INSERT INTO ManualQueueColumns (ActivityDefID, ColumnIndex, InternalName, DisplayName, Formula, DataType) VALUES (@ActivityDefID, @ColumnIndex, @InternalName, @DisplayName, @Formula, @DataType)
    SELECT SCOPE_IDENTITY() AS Id
END
GO
CREATE PROCEDURE SetManualQueueColumn @Id int, @ActivityDefID uniqueidentifier, @ColumnIndex int, @InternalName nvarchar(255), @DisplayName nvarchar(255) = NULL, @Formula nvarchar(max) = NULL, @DataType nvarchar(255) = NULL AS
UPDATE ManualQueueColumns SET ActivityDefID = @ActivityDefID, ColumnIndex = @ColumnIndex, InternalName = @InternalName, DisplayName = @DisplayName, Formula = @Formula, DataType = @DataType WHERE Id = @Id
GO
CREATE PROCEDURE RemoveManualQueueColumn @Id int AS
DELETE FROM ManualQueueColumns WHERE Id = @Id
GO

-------------------------------------------------------------------------------- jobs

CREATE PROCEDURE Jobs_GetJobScripts AS
SELECT Name, DisplayName, Script, ParameterDefinition, JobType, JobScope, Version, IsChildScript, UseLegacy, CheckedOutUserId, Deleted, ID,
    CAST(ISNULL(OriginalId, ID) AS uniqueidentifier) AS OriginalId, CAST(ISNULL(BaseId, ID) AS uniqueidentifier) AS BaseId
FROM Jobs_JobScripts
GO
CREATE PROCEDURE Jobs_GetJobSchedules AS
BEGIN
    SELECT Name, DisplayName, Deleted, ID AS Id, Description, SystemCreated FROM Jobs_JobSchedules
    SELECT ParentJobScheduleId, ID, Interval, Deleted FROM Jobs_JobSchedulesInterval
    SELECT ParentJobScheduleId, ID, StartTime, EndTime, Deleted FROM Jobs_JobSchedulesDaily
    SELECT ParentJobScheduleId, ID, DayOfWeek, Deleted FROM Jobs_JobSchedulesWeekly
    SELECT ParentJobScheduleId, ID, Day, LastDay, Deleted FROM Jobs_JobSchedulesMonthly
END
GO
CREATE PROCEDURE Jobs_CreateScheduledJob @Id uniqueidentifier, @Name nvarchar(255) = NULL, @DisplayName nvarchar(255) = NULL, @JobScriptID uniqueidentifier, @JobScriptName nvarchar(255) = NULL,
    @JobScheduleId uniqueidentifier, @ScriptBlock nvarchar(max) = '', @NextRuntime datetime, @Limiter nvarchar(255) = NULL, @JobScope tinyint = 0, @Parameters nvarchar(max) = NULL,
    @JobType tinyint = 0, @Enabled bit = 1, @SystemCreated bit = 0 AS
INSERT INTO ScheduledJobs (Id, Name, DisplayName, JobScriptId, JobScriptName, JobScheduleId, ScriptBlock, NextRuntime, Limiter, JobScope, Parameters, JobType, Enabled, SystemCreated)
VALUES (@Id, @Name, @DisplayName, @JobScriptID, @JobScriptName, @JobScheduleId, @ScriptBlock, @NextRuntime, @Limiter, @JobScope, @Parameters, @JobType, @Enabled, @SystemCreated)
GO
CREATE PROCEDURE Jobs_UpdateScheduledJob @Id uniqueidentifier, @Name nvarchar(255) = NULL, @DisplayName nvarchar(255) = NULL, @JobScriptID uniqueidentifier, @JobScriptName nvarchar(255) = NULL,
    @JobScheduleId uniqueidentifier, @ScriptBlock nvarchar(max) = '', @Status tinyint = 0, @NextRuntime datetime, @LastRuntime datetime = NULL, @Parameters nvarchar(max) = NULL,
    @JobScope tinyint = 0, @Limiter nvarchar(255) = NULL, @JobType tinyint = 0, @Enabled bit = 1, @SystemCreated bit = 0 AS
UPDATE ScheduledJobs SET Name = @Name, DisplayName = @DisplayName, JobScriptId = @JobScriptID, JobScriptName = @JobScriptName, JobScheduleId = @JobScheduleId, ScriptBlock = @ScriptBlock,
    Status = @Status, NextRuntime = @NextRuntime, LastRuntime = @LastRuntime, Parameters = @Parameters, JobScope = @JobScope, Limiter = @Limiter, JobType = @JobType, Enabled = @Enabled,
    SystemCreated = @SystemCreated
WHERE Id = @Id
GO
CREATE PROCEDURE Jobs_DeleteScheduledJob @Id uniqueidentifier AS
DELETE FROM ScheduledJobs WHERE Id = @Id
GO
CREATE PROCEDURE Jobs_GetScheduledJobs @JobScriptId uniqueidentifier = NULL, @JobScheduleId uniqueidentifier = NULL, @ScheduledJobId uniqueidentifier = NULL, @JobType tinyint = NULL,
    @Parameters nvarchar(max) = NULL, @WorkerId int = NULL, @ChildWorkerId uniqueidentifier = NULL AS
SELECT JobScriptId, JobScriptName, JobScheduleId, Name, DisplayName, ScriptBlock, Limiter, JobScope, JobType, Parameters, NextRuntime, LastRuntime, Id, Enabled, Status, SystemCreated, Lock, WorkerChildId
FROM ScheduledJobs
WHERE (@JobScriptId IS NULL OR JobScriptId = @JobScriptId) AND (@JobScheduleId IS NULL OR JobScheduleId = @JobScheduleId) AND (@ScheduledJobId IS NULL OR Id = @ScheduledJobId)
    AND (@JobType IS NULL OR JobType = @JobType) AND (@Parameters IS NULL OR Parameters LIKE @Parameters) AND (@WorkerId IS NULL OR Lock = @WorkerId)
    AND (@ChildWorkerId IS NULL OR WorkerChildId = @ChildWorkerId)
ORDER BY NextRuntime
GO
CREATE PROCEDURE Jobs_QueryScheduledJobs @Name nvarchar(255) = NULL, @DisplayName nvarchar(255) = NULL, @Lock int = NULL, @Status int = NULL, @JobInstanceId uniqueidentifier = NULL,
    @LastRuntimeFrom datetime = NULL, @LastRuntimeTo datetime = NULL, @NextRuntimeFrom datetime = NULL, @NextRuntimeTo datetime = NULL, @SystemCreated bit = NULL,
    @OrderByColumn nvarchar(50) = NULL, @OrderByDirection nvarchar(4) = NULL, @PageSize int = NULL, @PageNumber int = NULL AS
SELECT COUNT(*) OVER () AS TotalCount, ISNULL(Name, '') AS Name, ISNULL(DisplayName, '') AS DisplayName, SystemCreated, Lock, Status, Id, NextRuntime, LastRuntime
FROM ScheduledJobs
WHERE (@Name IS NULL OR Name LIKE CONCAT('%', @Name, '%')) AND (@DisplayName IS NULL OR DisplayName LIKE CONCAT('%', @DisplayName, '%')) AND (@Lock IS NULL OR Lock = @Lock)
    AND (@Status IS NULL OR Status = @Status) AND (@JobInstanceId IS NULL OR Id = @JobInstanceId) AND (@LastRuntimeFrom IS NULL OR LastRuntime >= @LastRuntimeFrom)
    AND (@LastRuntimeTo IS NULL OR LastRuntime <= @LastRuntimeTo) AND (@NextRuntimeFrom IS NULL OR NextRuntime >= @NextRuntimeFrom)
    AND (@NextRuntimeTo IS NULL OR NextRuntime <= @NextRuntimeTo) AND (@SystemCreated IS NULL OR SystemCreated = @SystemCreated)
ORDER BY CASE WHEN @OrderByDirection = 'DESC' THEN CASE @OrderByColumn WHEN 'Name' THEN Name WHEN 'DisplayName' THEN DisplayName WHEN 'LastRuntime' THEN LastRuntime ELSE NextRuntime END END DESC,
    CASE WHEN ISNULL(@OrderByDirection, 'ASC') <> 'DESC' THEN CASE @OrderByColumn WHEN 'Name' THEN Name WHEN 'DisplayName' THEN DisplayName WHEN 'LastRuntime' THEN LastRuntime ELSE NextRuntime END END
OFFSET ISNULL(@PageNumber, 0) * ISNULL(@PageSize, 2147483647) ROWS FETCH NEXT ISNULL(@PageSize, 2147483647) ROWS ONLY
GO
-- The next due job that this worker may run: scope Worker (limiter = worker id), Machine (limiter = machine), Role (limiter = role) or Cluster.
CREATE PROCEDURE Jobs_GetNextJob @WorkerID int, @WorkerChildId uniqueidentifier, @MachineName nvarchar(255) = NULL, @RoleName nvarchar(255) = NULL, @IsSystemThread bit = 0 AS
BEGIN
    DECLARE @Id uniqueidentifier = (SELECT TOP 1 Id FROM ScheduledJobs
        WHERE Enabled = 1 AND Lock IS NULL AND NextRuntime <= GETUTCDATE() AND (@IsSystemThread = 0 OR JobType = 3)
            AND (JobScope = 2 OR JobScope = 4 OR (JobScope = 0 AND Limiter = CAST(@WorkerID AS nvarchar(20))) OR (JobScope = 1 AND Limiter = @MachineName) OR (JobScope = 3 AND Limiter = @RoleName))
        ORDER BY NextRuntime)
    IF @Id IS NULL
        RETURN
    UPDATE ScheduledJobs SET Lock = @WorkerID, WorkerChildId = @WorkerChildId, Status = 1 WHERE Id = @Id AND Lock IS NULL
    SELECT JobScriptId, JobScriptName, JobScheduleId, Name, DisplayName, Limiter, JobScope, JobType, Parameters, NextRuntime, LastRuntime, Id, Enabled, Status
    FROM ScheduledJobs WHERE Id = @Id AND Lock = @WorkerID
END
GO
CREATE PROCEDURE Jobs_CompleteJob @JobScriptID uniqueidentifier = NULL, @ScheduledJobId uniqueidentifier, @NextRuntime datetime, @WorkerID int = 0, @Status tinyint = 5 AS
UPDATE ScheduledJobs SET LastRuntime = GETUTCDATE(), NextRuntime = @NextRuntime, Status = @Status, Lock = NULL, WorkerChildId = NULL WHERE Id = @ScheduledJobId
GO
CREATE PROCEDURE Worker_UnlockAllJobs @WorkerID int AS
UPDATE ScheduledJobs SET Lock = NULL, WorkerChildId = NULL WHERE Lock = @WorkerID
GO

-------------------------------------------------------------------------------- work items

CREATE PROCEDURE CreateWorkItem @CacheDatabase int = 0, @Activity uniqueidentifier, @RoleID uniqueidentifier = NULL, @SlaMinutes int = 5, @Lock int = NULL, @ItemID uniqueidentifier,
    @CachePathId int = 0, @ActivityActive bit = 1, @BatchName nvarchar(255) = NULL AS
BEGIN
    IF @RoleID IS NULL OR @RoleID = '00000000-0000-0000-0000-000000000000'
        SET @RoleID = (SELECT d.RoleID FROM Activities a JOIN ActivityDefinitions d ON d.ID = a.DefinitionID WHERE a.ID = @Activity)
    IF NOT EXISTS (SELECT 1 FROM WorkQueue WHERE ItemID = @ItemID)
        INSERT INTO WorkQueue (ItemID, BatchName, ItemType, ActivityID, RoleID, Status, DueDate, CacheDatabase, CachePathID, LockWorkerID, ActivityActive)
        VALUES (@ItemID, @BatchName, 0, @Activity, @RoleID, 6, DATEADD(minute, @SlaMinutes, GETUTCDATE()), @CacheDatabase, @CachePathId, @Lock, @ActivityActive)
    SELECT @ItemID AS ItemID
END
GO
CREATE PROCEDURE GetWorkItems @WorkItemType int = 0, @status tinyint = NULL, @activityId uniqueidentifier = NULL, @name nvarchar(255) = NULL, @GUID uniqueidentifier = NULL AS
SELECT ItemType, ItemID AS ID, CAST(ISNULL(ActivityID, '00000000-0000-0000-0000-000000000000') AS uniqueidentifier) AS Activity, Status, ActivityActive, Suspended, DueDate, UserToken,
    LockWorkerID AS LockWorkerId, LockWorkerChildId, WorkerLockTimeStamp, UserLockTimeStamp, ScheduledDeletion, HoldID, HoldStatus, ScheduledHoldVerification
FROM WorkQueue
WHERE ItemType = @WorkItemType AND (@status IS NULL OR Status = @status) AND (@activityId IS NULL OR ActivityID = @activityId) AND (@name IS NULL OR BatchName = @name)
    AND (@GUID IS NULL OR ItemID = @GUID)
ORDER BY DueDate
GO
-- Locks the most urgent free item of the role for the worker and hands it over.
CREATE PROCEDURE GetNextWorkItem @WorkerID int, @RoleID uniqueidentifier, @WorkerTimeStamp datetime = NULL, @WorkerChildId uniqueidentifier = NULL AS
BEGIN
    DECLARE @ItemID uniqueidentifier = (SELECT TOP 1 ItemID FROM WorkQueue
        WHERE RoleID = @RoleID AND LockWorkerID IS NULL AND UserToken IS NULL AND ActivityActive = 1 AND Suspended = 0 AND Status IN (0, 4, 6, 7, 8, 9, 13)
        ORDER BY DueDate)
    IF @ItemID IS NULL
        RETURN
    UPDATE WorkQueue SET LockWorkerID = @WorkerID, LockWorkerChildId = @WorkerChildId, WorkerLockTimeStamp = ISNULL(@WorkerTimeStamp, GETUTCDATE()), Status = 1
    WHERE ItemID = @ItemID AND LockWorkerID IS NULL
    SELECT ItemType, ItemID AS ID, ActivityID AS Activity, Status, ActivityActive, Suspended, DueDate, UserToken, LockWorkerID AS LockWorkerId, LockWorkerChildId, WorkerLockTimeStamp,
        UserLockTimeStamp, ScheduledDeletion, HoldID, HoldStatus, ScheduledHoldVerification
    FROM WorkQueue WHERE ItemID = @ItemID AND LockWorkerID = @WorkerID
END
GO
-- A user takes an item waiting in a manual activity (ActivityType Manual 1) from the queue (locks it when asked, unless another user holds it).
CREATE PROCEDURE TryGetManualItem @ItemID uniqueidentifier, @LockItem bit = 0, @UserToken nvarchar(255) = NULL AS
BEGIN
    IF @LockItem = 1
    BEGIN
        UPDATE WorkQueue SET UserToken = @UserToken, UserLockTimeStamp = GETUTCDATE() WHERE ItemID = @ItemID AND (UserToken IS NULL OR UserToken = @UserToken)
            AND ActivityID IN (SELECT a.ID FROM Activities a JOIN ActivityDefinitions d ON d.ID = a.DefinitionID WHERE d.ActivityType = 1)
        IF @@ROWCOUNT = 0
            RETURN
    END
    SELECT ItemType, ItemID AS ID, ActivityID AS Activity, Status, ActivityActive, Suspended, DueDate, UserToken, LockWorkerID AS LockWorkerId, LockWorkerChildId, WorkerLockTimeStamp,
        UserLockTimeStamp, ScheduledDeletion, HoldID, HoldStatus, ScheduledHoldVerification
    FROM WorkQueue WHERE ItemID = @ItemID AND ActivityID IN (SELECT a.ID FROM Activities a JOIN ActivityDefinitions d ON d.ID = a.DefinitionID WHERE d.ActivityType = 1)
END
GO
CREATE PROCEDURE LockWorkItem @ItemID uniqueidentifier, @LockWorker bit = 0, @LockUser nvarchar(255) = NULL AS
BEGIN
    UPDATE WorkQueue SET LockWorkerID = CASE WHEN @LockWorker = 1 THEN -1 ELSE LockWorkerID END,
        WorkerLockTimeStamp = CASE WHEN @LockWorker = 1 THEN GETUTCDATE() ELSE WorkerLockTimeStamp END,
        UserToken = ISNULL(@LockUser, UserToken), UserLockTimeStamp = CASE WHEN @LockUser IS NULL THEN UserLockTimeStamp ELSE GETUTCDATE() END
    WHERE ItemID = @ItemID AND (@LockWorker = 0 OR LockWorkerID IS NULL) AND (@LockUser IS NULL OR UserToken IS NULL OR UserToken = @LockUser)
    IF @@ROWCOUNT > 0
        SELECT ItemID FROM WorkQueue WHERE ItemID = @ItemID
END
GO
CREATE PROCEDURE UnlockWorkItem @ItemID uniqueidentifier, @UnlockWorker bit = 0, @UnlockUser bit = 0 AS
BEGIN
    UPDATE WorkQueue SET LockWorkerID = CASE WHEN @UnlockWorker = 1 THEN NULL ELSE LockWorkerID END,
        LockWorkerChildId = CASE WHEN @UnlockWorker = 1 THEN NULL ELSE LockWorkerChildId END,
        WorkerLockTimeStamp = CASE WHEN @UnlockWorker = 1 THEN NULL ELSE WorkerLockTimeStamp END,
        UserToken = CASE WHEN @UnlockUser = 1 THEN NULL ELSE UserToken END, UserLockTimeStamp = CASE WHEN @UnlockUser = 1 THEN NULL ELSE UserLockTimeStamp END
    WHERE ItemID = @ItemID
    IF @@ROWCOUNT > 0
        SELECT ItemID FROM WorkQueue WHERE ItemID = @ItemID
END
GO
CREATE PROCEDURE SetWorkItemStatus @ItemID uniqueidentifier, @Status int AS
UPDATE WorkQueue SET Status = @Status WHERE ItemID = @ItemID
GO
CREATE PROCEDURE ReleaseItem @BatchID uniqueidentifier, @WorkerID int = 0 AS
UPDATE WorkQueue SET LockWorkerID = NULL, LockWorkerChildId = NULL, WorkerLockTimeStamp = NULL WHERE ItemID = @BatchID
GO
-- Moves the item on: to the next activity (its role from the activity's definition), with its status and hold, unlocked.
CREATE PROCEDURE CommitItem @ItemID uniqueidentifier, @NextRole uniqueidentifier = NULL, @NextActivity uniqueidentifier = NULL, @WorkerID int = 0, @Status tinyint = 6,
    @DeleteManualQueue bit = 1, @ActivityActive bit = 1, @ScheduledHoldVerification datetime = NULL, @HoldID uniqueidentifier = NULL, @HoldStatus int = NULL AS
BEGIN
    IF @NextRole IS NULL AND @NextActivity IS NOT NULL
        SET @NextRole = (SELECT d.RoleID FROM Activities a JOIN ActivityDefinitions d ON d.ID = a.DefinitionID WHERE a.ID = @NextActivity)
    UPDATE WorkQueue SET ActivityID = ISNULL(@NextActivity, ActivityID), RoleID = ISNULL(@NextRole, RoleID), Status = @Status, ActivityActive = @ActivityActive,
        HoldID = @HoldID, HoldStatus = @HoldStatus, ScheduledHoldVerification = @ScheduledHoldVerification, LockWorkerID = NULL, LockWorkerChildId = NULL, WorkerLockTimeStamp = NULL
    WHERE ItemID = @ItemID
    IF @DeleteManualQueue = 1
        DELETE FROM ManualQueue WHERE ItemID = @ItemID
END
GO
-- Puts the item in the manual queue of its activity with its display fields.
CREATE PROCEDURE CommitItemToManual @ItemID uniqueidentifier, @LockUser nvarchar(255) = NULL, @ActivityId uniqueidentifier = NULL, @ManualQueueRecord ManualQueueRecord READONLY AS
BEGIN
    DELETE FROM ManualQueue WHERE ItemID = @ItemID
    INSERT INTO ManualQueue (ItemID, ActivityDefID, ActivityID, EntryDate, UserToken, NVarChar1, NVarChar2, NVarChar3, NVarChar4, NVarChar5, NVarChar6, NVarChar7, NVarChar8, NVarChar9)
    SELECT @ItemID, r.StepDefinitionID, ISNULL(@ActivityId, (SELECT ActivityID FROM WorkQueue WHERE ItemID = @ItemID)), GETUTCDATE(), @LockUser,
        r.NVarChar1, r.NVarChar2, r.NVarChar3, r.NVarChar4, r.NVarChar5, r.NVarChar6, r.NVarChar7, r.NVarChar8, r.NVarChar9
    FROM @ManualQueueRecord r
    UPDATE WorkQueue SET Status = 10, ActivityID = ISNULL(@ActivityId, ActivityID), UserToken = @LockUser, LockWorkerID = NULL, LockWorkerChildId = NULL, WorkerLockTimeStamp = NULL
    WHERE ItemID = @ItemID
END
GO
CREATE PROCEDURE CompleteItem @ItemID uniqueidentifier, @NextRole uniqueidentifier = NULL, @NextActivity uniqueidentifier = NULL, @WorkerID int = 0, @Remove bit = 0 AS
BEGIN
    DELETE FROM ManualQueue WHERE ItemID = @ItemID
    IF @Remove = 1
        DELETE FROM WorkQueue WHERE ItemID = @ItemID
    ELSE
        UPDATE WorkQueue SET Status = 5, ActivityID = ISNULL(@NextActivity, ActivityID), RoleID = ISNULL(@NextRole, RoleID), LockWorkerID = NULL, LockWorkerChildId = NULL, WorkerLockTimeStamp = NULL
        WHERE ItemID = @ItemID
END
GO
CREATE PROCEDURE ErrorItem @ItemID uniqueidentifier, @Activity uniqueidentifier = NULL, @ErrorMessage nvarchar(max) = NULL, @WorkerID int = 0 AS
BEGIN
    INSERT INTO ItemErrors (ItemID, ActivityID, ErrorMessage, WorkerID) VALUES (@ItemID, @Activity, @ErrorMessage, @WorkerID)
    UPDATE WorkQueue SET Status = 100, LockWorkerID = NULL, LockWorkerChildId = NULL, WorkerLockTimeStamp = NULL WHERE ItemID = @ItemID
END
GO

-------------------------------------------------------------------------------- queues

-- A worker id of -2 means any worker.
CREATE PROCEDURE SearchWorkQueue @UserId int = NULL, @WorkerId int = NULL, @LockWorkerChildId uniqueidentifier = NULL, @ActivityID uniqueidentifier = NULL, @RoleId uniqueidentifier = NULL,
    @DueDateFrom datetime = NULL, @DueDateTo datetime = NULL, @Status tinyint = NULL, @WorkItemType tinyint = NULL, @ItemId uniqueidentifier = NULL, @ActivityActive bit = NULL,
    @Suspended bit = NULL, @WorkerLockTimestampFrom datetime = NULL, @WorkerLockTimestampTo datetime = NULL, @UserToken nvarchar(255) = NULL, @ActivityName nvarchar(255) = NULL,
    @ActivityProcessName nvarchar(255) = NULL, @OrderByColumn nvarchar(50) = NULL, @OrderByDirection nvarchar(4) = NULL, @PageSize int = NULL, @PageNumber int = NULL,
    @HoldID uniqueidentifier = NULL, @HoldStatus tinyint = NULL AS
SELECT COUNT(*) OVER () AS TotalCount, w.BatchName, w.ItemID, w.ItemType, w.ActivityID, w.Status, w.RoleID, w.DueDate, w.LockWorkerID, w.LockWorkerChildId, w.ActivityActive, w.Suspended,
    w.UserLockTimeStamp, w.WorkerLockTimeStamp, w.ScheduledDeletion, w.HoldID, w.HoldStatus, w.ScheduledHoldVerification
FROM WorkQueue w LEFT JOIN Activities a ON a.ID = w.ActivityID LEFT JOIN ActivityDefinitions d ON d.ID = a.DefinitionID LEFT JOIN ActivityProcesses p ON p.ID = a.ActivityProcessID
WHERE (@UserId IS NULL OR w.LockUserID = @UserId) AND (@WorkerId IS NULL OR @WorkerId = -2 OR w.LockWorkerID = @WorkerId) AND (@LockWorkerChildId IS NULL OR w.LockWorkerChildId = @LockWorkerChildId)
    AND (@ActivityID IS NULL OR w.ActivityID = @ActivityID) AND (@RoleId IS NULL OR w.RoleID = @RoleId) AND (@DueDateFrom IS NULL OR w.DueDate >= @DueDateFrom)
    AND (@DueDateTo IS NULL OR w.DueDate <= @DueDateTo) AND (@Status IS NULL OR w.Status = @Status) AND (@WorkItemType IS NULL OR w.ItemType = @WorkItemType)
    AND (@ItemId IS NULL OR w.ItemID = @ItemId) AND (@ActivityActive IS NULL OR w.ActivityActive = @ActivityActive) AND (@Suspended IS NULL OR w.Suspended = @Suspended)
    AND (@WorkerLockTimestampFrom IS NULL OR w.WorkerLockTimeStamp >= @WorkerLockTimestampFrom) AND (@WorkerLockTimestampTo IS NULL OR w.WorkerLockTimeStamp <= @WorkerLockTimestampTo)
    AND (@UserToken IS NULL OR w.UserToken = @UserToken) AND (@ActivityName IS NULL OR d.Name = @ActivityName) AND (@ActivityProcessName IS NULL OR p.Name = @ActivityProcessName)
    AND (@HoldID IS NULL OR w.HoldID = @HoldID) AND (@HoldStatus IS NULL OR w.HoldStatus = @HoldStatus)
ORDER BY CASE WHEN @OrderByDirection = 'DESC' THEN CASE @OrderByColumn WHEN 'BatchName' THEN w.BatchName WHEN 'Status' THEN w.Status ELSE w.DueDate END END DESC,
    CASE WHEN ISNULL(@OrderByDirection, 'ASC') <> 'DESC' THEN CASE @OrderByColumn WHEN 'BatchName' THEN w.BatchName WHEN 'Status' THEN w.Status ELSE w.DueDate END END
OFFSET ISNULL(@PageNumber, 0) * ISNULL(@PageSize, 2147483647) ROWS FETCH NEXT ISNULL(@PageSize, 2147483647) ROWS ONLY
GO
CREATE PROCEDURE SortableSearchWorkQueue @ItemId uniqueidentifier = NULL, @ItemName nvarchar(255) = NULL, @UserToken nvarchar(255) = NULL, @ActivityID uniqueidentifier = NULL,
    @Status tinyint = NULL, @WorkerLockTimestampFrom datetime = NULL, @WorkerLockTimestampTo datetime = NULL, @ActivityName nvarchar(255) = NULL, @OrderByColumn nvarchar(50) = NULL,
    @OrderByDirection nvarchar(4) = NULL, @PageSize int = NULL, @PageNumber int = NULL, @LockWorkerID int = NULL, @ActivityProcessNames ActivityProcessNameList READONLY AS
SELECT COUNT(*) OVER () AS TotalCount, SUM(CASE WHEN w.Status = 100 THEN 1 ELSE 0 END) OVER () AS ErrorCount, w.BatchName, w.ItemID, w.Status, w.WorkerLockTimeStamp,
    d.Name AS ActivityName, p.Name AS ActivityProcessName, w.UserToken, w.LockWorkerID, w.HoldID AS HoldId
FROM WorkQueue w LEFT JOIN Activities a ON a.ID = w.ActivityID LEFT JOIN ActivityDefinitions d ON d.ID = a.DefinitionID LEFT JOIN ActivityProcesses p ON p.ID = a.ActivityProcessID
WHERE (@ItemId IS NULL OR w.ItemID = @ItemId) AND (@ItemName IS NULL OR w.BatchName LIKE CONCAT('%', @ItemName, '%')) AND (@UserToken IS NULL OR w.UserToken = @UserToken)
    AND (@ActivityID IS NULL OR w.ActivityID = @ActivityID) AND (@Status IS NULL OR w.Status = @Status) AND (@WorkerLockTimestampFrom IS NULL OR w.WorkerLockTimeStamp >= @WorkerLockTimestampFrom)
    AND (@WorkerLockTimestampTo IS NULL OR w.WorkerLockTimeStamp <= @WorkerLockTimestampTo) AND (@ActivityName IS NULL OR d.Name = @ActivityName)
    AND (@LockWorkerID IS NULL OR w.LockWorkerID = @LockWorkerID)
    AND (NOT EXISTS (SELECT 1 FROM @ActivityProcessNames) OR p.Name IN (SELECT ActivityProcessName FROM @ActivityProcessNames))
ORDER BY CASE WHEN @OrderByDirection = 'DESC' THEN CASE @OrderByColumn WHEN 'BatchName' THEN w.BatchName WHEN 'ActivityName' THEN d.Name WHEN 'Status' THEN w.Status ELSE w.DueDate END END DESC,
    CASE WHEN ISNULL(@OrderByDirection, 'ASC') <> 'DESC' THEN CASE @OrderByColumn WHEN 'BatchName' THEN w.BatchName WHEN 'ActivityName' THEN d.Name WHEN 'Status' THEN w.Status ELSE w.DueDate END END
OFFSET ISNULL(@PageNumber, 0) * ISNULL(@PageSize, 2147483647) ROWS FETCH NEXT ISNULL(@PageSize, 2147483647) ROWS ONLY
GO
CREATE PROCEDURE GetWorkQueue @WorkItemId uniqueidentifier = NULL, @Name nvarchar(255) = NULL AS
SELECT BatchName, ActivityActive, HoldStatus, LockWorkerChildId, LockWorkerID, UserToken, RoleID AS RoleId, Suspended, ItemID, DueDate, Status, WorkerLockTimeStamp, UserLockTimeStamp,
    ScheduledDeletion, ActivityID AS ActivityId, HoldID AS HoldId
FROM WorkQueue WHERE (@WorkItemId IS NULL OR ItemID = @WorkItemId) AND (@Name IS NULL OR BatchName = @Name)
ORDER BY DueDate
GO
-- Sets each given (not NULL) value on the items that match every given condition.
CREATE PROCEDURE SetWorkQueue @SetLockUserID int = NULL, @SetLockWorkerID int = NULL, @SetCacheDatabase int = NULL, @SetActivityID uniqueidentifier = NULL, @SetRoleID uniqueidentifier = NULL,
    @SetDueDate datetime = NULL, @SetStatus tinyint = NULL, @SetItemType int = NULL, @SetCachePathID int = NULL, @SetItemID uniqueidentifier = NULL, @SetActivityActive bit = NULL,
    @SetSuspended bit = NULL, @SetWorkerLockTimeStamp datetime = NULL, @SetUserLockTimeStamp datetime = NULL, @SetScheduledDeletion datetime = NULL, @SetHoldID uniqueidentifier = NULL,
    @SetHoldStatus int = NULL, @SetScheduledHoldVerification datetime = NULL, @SetBatchName nvarchar(255) = NULL,
    @WhereLockWorkerID int = NULL, @WhereLockUserID int = NULL, @WhereCacheDatabase int = NULL, @WhereActivityID uniqueidentifier = NULL, @WhereRoleID uniqueidentifier = NULL,
    @WhereDueDateFrom datetime = NULL, @WhereDueDateTo datetime = NULL, @WhereStatus tinyint = NULL, @WhereItemType int = NULL, @WhereCachePathID int = NULL,
    @WhereItemID uniqueidentifier = NULL, @WhereActivityActive bit = NULL, @WhereSuspended bit = NULL AS
UPDATE WorkQueue SET LockUserID = ISNULL(@SetLockUserID, LockUserID), LockWorkerID = ISNULL(@SetLockWorkerID, LockWorkerID), CacheDatabase = ISNULL(@SetCacheDatabase, CacheDatabase),
    ActivityID = ISNULL(@SetActivityID, ActivityID), RoleID = ISNULL(@SetRoleID, RoleID), DueDate = ISNULL(@SetDueDate, DueDate), Status = ISNULL(@SetStatus, Status),
    ItemType = ISNULL(@SetItemType, ItemType), CachePathID = ISNULL(@SetCachePathID, CachePathID), ItemID = ISNULL(@SetItemID, ItemID), ActivityActive = ISNULL(@SetActivityActive, ActivityActive),
    Suspended = ISNULL(@SetSuspended, Suspended), WorkerLockTimeStamp = ISNULL(@SetWorkerLockTimeStamp, WorkerLockTimeStamp), UserLockTimeStamp = ISNULL(@SetUserLockTimeStamp, UserLockTimeStamp),
    ScheduledDeletion = ISNULL(@SetScheduledDeletion, ScheduledDeletion), HoldID = ISNULL(@SetHoldID, HoldID), HoldStatus = ISNULL(@SetHoldStatus, HoldStatus),
    ScheduledHoldVerification = ISNULL(@SetScheduledHoldVerification, ScheduledHoldVerification), BatchName = ISNULL(@SetBatchName, BatchName)
WHERE (@WhereLockWorkerID IS NULL OR LockWorkerID = @WhereLockWorkerID) AND (@WhereLockUserID IS NULL OR LockUserID = @WhereLockUserID)
    AND (@WhereCacheDatabase IS NULL OR CacheDatabase = @WhereCacheDatabase) AND (@WhereActivityID IS NULL OR ActivityID = @WhereActivityID) AND (@WhereRoleID IS NULL OR RoleID = @WhereRoleID)
    AND (@WhereDueDateFrom IS NULL OR DueDate >= @WhereDueDateFrom) AND (@WhereDueDateTo IS NULL OR DueDate <= @WhereDueDateTo) AND (@WhereStatus IS NULL OR Status = @WhereStatus)
    AND (@WhereItemType IS NULL OR ItemType = @WhereItemType) AND (@WhereCachePathID IS NULL OR CachePathID = @WhereCachePathID) AND (@WhereItemID IS NULL OR ItemID = @WhereItemID)
    AND (@WhereActivityActive IS NULL OR ActivityActive = @WhereActivityActive) AND (@WhereSuspended IS NULL OR Suspended = @WhereSuspended)
GO
CREATE PROCEDURE DeleteWorkQueueItem @ItemId uniqueidentifier AS
DELETE FROM WorkQueue WHERE ItemID = @ItemId
GO
-- One column per manual-queue column, named by its InternalName, read from the NVarChar slot of its index.
CREATE PROCEDURE GetManualQueueDelta @SinceID int = 0 AS
BEGIN
    SELECT ID FROM ManualQueue ORDER BY ID
    DECLARE @columns nvarchar(max) = (SELECT STRING_AGG(CONCAT(', CASE', c.Whens, ' END AS [', c.InternalName, ']'), '') FROM
        (SELECT InternalName, STRING_AGG(CONCAT(' WHEN q.ActivityDefID = ''', CAST(ActivityDefID AS nvarchar(36)), ''' THEN q.NVarChar', ColumnIndex + 1), '') AS Whens
         FROM ManualQueueColumns GROUP BY InternalName) c)
    DECLARE @sql nvarchar(max) = CONCAT('SELECT q.ID, q.ItemID, q.ActivityDefID, CAST(ISNULL(q.ActivityID, ''00000000-0000-0000-0000-000000000000'') AS uniqueidentifier) AS ActivityID,',
        ' q.EntryDate, q.UserID, q.IdentityTokenAllowlist, q.UserToken', @columns, ' FROM ManualQueue q WHERE q.ID > @SinceID ORDER BY q.ID')
    EXEC sp_executesql @sql, N'@SinceID int', @SinceID
END
GO
CREATE PROCEDURE SearchManualQueue @ItemID uniqueidentifier = NULL, @ActivityDefID uniqueidentifier = NULL, @UserID int = NULL, @EntryDateFrom datetime = NULL, @EntryDateTo datetime = NULL,
    @DisplayField nvarchar(255) = NULL, @ActivityID uniqueidentifier = NULL AS
BEGIN
    DECLARE @columns nvarchar(max) = (SELECT STRING_AGG(CONCAT(', CASE', c.Whens, ' END AS [', c.InternalName, ']'), '') FROM
        (SELECT InternalName, STRING_AGG(CONCAT(' WHEN q.ActivityDefID = ''', CAST(ActivityDefID AS nvarchar(36)), ''' THEN q.NVarChar', ColumnIndex + 1), '') AS Whens
         FROM ManualQueueColumns GROUP BY InternalName) c)
    DECLARE @sql nvarchar(max) = CONCAT('SELECT q.ID, q.ItemID, q.ActivityDefID, CAST(ISNULL(q.ActivityID, ''00000000-0000-0000-0000-000000000000'') AS uniqueidentifier) AS ActivityID,',
        ' q.EntryDate, q.UserID, q.IdentityTokenAllowlist', @columns, ' FROM ManualQueue q',
        ' WHERE (@ItemID IS NULL OR q.ItemID = @ItemID) AND (@ActivityDefID IS NULL OR q.ActivityDefID = @ActivityDefID) AND (@UserID IS NULL OR q.UserID = @UserID)',
        ' AND (@EntryDateFrom IS NULL OR q.EntryDate >= @EntryDateFrom) AND (@EntryDateTo IS NULL OR q.EntryDate <= @EntryDateTo)',
        ' AND (@DisplayField IS NULL OR CONCAT(q.NVarChar1, q.NVarChar2, q.NVarChar3, q.NVarChar4, q.NVarChar5, q.NVarChar6, q.NVarChar7, q.NVarChar8, q.NVarChar9) LIKE CONCAT(''%'', @DisplayField, ''%''))',
        ' AND (@ActivityID IS NULL OR q.ActivityID = @ActivityID)',
        ' ORDER BY q.ID')
    EXEC sp_executesql @sql, N'@ItemID uniqueidentifier, @ActivityDefID uniqueidentifier, @UserID int, @EntryDateFrom datetime, @EntryDateTo datetime, @DisplayField nvarchar(255), @ActivityID uniqueidentifier',
        @ItemID, @ActivityDefID, @UserID, @EntryDateFrom, @EntryDateTo, @DisplayField, @ActivityID
END
GO
CREATE PROCEDURE SetManualQueue @ID int = NULL, @ItemID uniqueidentifier = NULL, @ActivityDefID uniqueidentifier = NULL, @EntryDate datetime = NULL, @UserID int = NULL,
    @nvarchar1 nvarchar(255) = NULL, @nvarchar2 nvarchar(255) = NULL, @nvarchar3 nvarchar(255) = NULL, @nvarchar4 nvarchar(255) = NULL, @nvarchar5 nvarchar(255) = NULL,
    @nvarchar6 nvarchar(255) = NULL, @nvarchar7 nvarchar(255) = NULL, @nvarchar8 nvarchar(255) = NULL, @nvarchar9 nvarchar(255) = NULL, @ActivityId uniqueidentifier = NULL,
    @IdentityTokenAllowList nvarchar(max) = NULL AS
UPDATE ManualQueue SET ActivityDefID = ISNULL(@ActivityDefID, ActivityDefID), EntryDate = ISNULL(@EntryDate, EntryDate), UserID = ISNULL(@UserID, UserID),
    NVarChar1 = ISNULL(@nvarchar1, NVarChar1), NVarChar2 = ISNULL(@nvarchar2, NVarChar2), NVarChar3 = ISNULL(@nvarchar3, NVarChar3), NVarChar4 = ISNULL(@nvarchar4, NVarChar4),
    NVarChar5 = ISNULL(@nvarchar5, NVarChar5), NVarChar6 = ISNULL(@nvarchar6, NVarChar6), NVarChar7 = ISNULL(@nvarchar7, NVarChar7), NVarChar8 = ISNULL(@nvarchar8, NVarChar8),
    NVarChar9 = ISNULL(@nvarchar9, NVarChar9), ActivityID = ISNULL(@ActivityId, ActivityID),
    IdentityTokenAllowlist = CASE WHEN @IdentityTokenAllowList IS NULL OR @IdentityTokenAllowList = 'null' THEN IdentityTokenAllowlist ELSE @IdentityTokenAllowList END
WHERE (@ID IS NULL OR ID = @ID) AND (@ItemID IS NULL OR ItemID = @ItemID)
GO
CREATE PROCEDURE DeleteManualQueueItem @ItemId uniqueidentifier AS
DELETE FROM ManualQueue WHERE ItemID = @ItemId
GO

-------------------------------------------------------------------------------- holds

CREATE PROCEDURE Holds_InsertHold @HoldId uniqueidentifier = NULL, @VerifyHoldScriptBlock nvarchar(max) = NULL, @PostHoldScriptBlock nvarchar(max) = NULL, @HoldVerifyInterval bigint = 0,
    @Name nvarchar(255) = NULL, @DisplayName nvarchar(255) = NULL AS
BEGIN
    IF @HoldId IS NULL
        SET @HoldId = NEWID()
    INSERT INTO Holds (Id, Name, DisplayName, VerifyHoldScriptBlock, PostHoldScriptBlock, VerifyInterval) VALUES (@HoldId, @Name, @DisplayName, @VerifyHoldScriptBlock, @PostHoldScriptBlock, @HoldVerifyInterval)
    SELECT @HoldId AS HoldId
END
GO
CREATE PROCEDURE Holds_GetHolds @holdId uniqueidentifier = NULL, @name nvarchar(255) = NULL, @displayName nvarchar(255) = NULL AS
SELECT Id, Name, DisplayName, VerifyHoldScriptBlock, PostHoldScriptBlock, VerifyInterval FROM Holds
WHERE (@holdId IS NULL OR Id = @holdId) AND (@name IS NULL OR Name = @name) AND (@displayName IS NULL OR DisplayName = @displayName)
GO
CREATE PROCEDURE Holds_UpdateHold @Id uniqueidentifier, @Name nvarchar(255) = NULL, @DisplayName nvarchar(255) = NULL, @VerifyHoldScript nvarchar(max) = NULL, @PostHoldScript nvarchar(max) = NULL,
    @VerifyInterval bigint = 0 AS
UPDATE Holds SET Name = @Name, DisplayName = @DisplayName, VerifyHoldScriptBlock = @VerifyHoldScript, PostHoldScriptBlock = @PostHoldScript, VerifyInterval = @VerifyInterval WHERE Id = @Id
GO
CREATE PROCEDURE Holds_DeleteHold @Id uniqueidentifier = NULL AS
DELETE FROM Holds WHERE Id = @Id
GO

-------------------------------------------------------------------------------- logs and reset

CREATE PROCEDURE InsertLogEntry @entryDate datetime, @Level nvarchar(50) = '', @Message nvarchar(max) = '', @Machinename nvarchar(255) = '', @ServiceType nvarchar(255) = '',
    @ServiceName nvarchar(255) = '', @Code int = 0, @Cluster nvarchar(255) = NULL AS
INSERT INTO Logs (entryDate, level, message, MachineName, ServiceType, ServiceName, code, cluster) VALUES (@entryDate, @Level, @Message, @Machinename, @ServiceType, @ServiceName, @Code, @Cluster)
GO
CREATE PROCEDURE GetLogs @dateStart datetime, @dateEnd datetime AS
SELECT id, entryDate, level, message, ServiceName, MachineName, ServiceType AS serviceType, code, cluster FROM Logs WHERE entryDate >= @dateStart AND entryDate <= @dateEnd ORDER BY id
GO
-- Empties what runs: queues, locks, errors, directives, logs. The configuration stays.
CREATE PROCEDURE ResetCoreDatabase AS
BEGIN
    DELETE FROM ManualQueue
    DELETE FROM WorkQueue
    DELETE FROM ItemErrors
    DELETE FROM SystemDirectives
    DELETE FROM Logs
    UPDATE ScheduledJobs SET Lock = NULL, WorkerChildId = NULL
END
GO
-- Empties everything but the seed rows.
CREATE PROCEDURE FullResetCoreDatabase AS
BEGIN
    EXEC ResetCoreDatabase
    DELETE FROM ScheduledJobs
    DELETE FROM Holds
    DELETE FROM Jobs_JobSchedulesDaily
    DELETE FROM Jobs_JobSchedulesInterval
    DELETE FROM Jobs_JobSchedulesMonthly
    DELETE FROM Jobs_JobSchedulesWeekly
    DELETE FROM Jobs_JobSchedules
    DELETE FROM Jobs_JobScripts
    DELETE FROM Common_Scripts
    DELETE FROM ManualQueueColumns
    DELETE FROM Workers
    DELETE FROM ServiceEndpoints
    DELETE FROM Users
    DELETE FROM Activities WHERE ActivityProcessID <> '3c1f5e0a-0000-4000-8000-000000000003'
    DELETE FROM ActivityProcesses WHERE ID <> '3c1f5e0a-0000-4000-8000-000000000003'
    DELETE FROM ActivityDefinitions WHERE ID <> '3c1f5e0a-0000-4000-8000-000000000002'
    DELETE FROM Roles WHERE ID <> '3c1f5e0a-0000-4000-8000-000000000001'
END
GO
