/*
 * Lists every command that a request or result can name through its Command property, each pinned
 * to an explicit int value and marked for data-contract serialization. Members are grouped by the
 * entity they act on, such as job schedules, scripts, scheduled jobs, holds, queues, packages,
 * workers, workflows, activities, batches, databases, cache paths, roles and service endpoints.
 * Within a group, many members share a verb and stem and differ only by a suffix such as ById,
 * ByObject, ExplicitCredentials or CredentialObject. No member has the value zero.
 */
namespace CoreService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// On a [DataContract] enum, DataContractSerializer writes each value by its EnumMember name.
    /// None of these attributes sets Value, so that name is the member name. Renaming a member
    /// therefore changes the text sent on the wire, while changing a number changes any cast to or
    /// from int. A member without [EnumMember] cannot be serialized this way, so every new member
    /// needs the attribute as well.
    /// </summary>
    [DataContract]
    public enum CommandName
    {
        /// <summary>
        /// Because no member equals 0, default(CommandName), such as the Command of a request whose
        /// property was never assigned, is not a named member. ToString on it gives "0" and
        /// Enum.IsDefined returns false. The values are explicit and follow no sequence, so a new
        /// member needs its own value, distinct from the rest; two members sharing a value cannot
        /// be told apart after a cast from int.
        /// </summary>
        [EnumMember]
        AddJobScheduleDailyByObject = -67734983,

        [EnumMember]
        AddJobScheduleDailyById = -573868582,

        [EnumMember]
        GetJobScheduleDailyByObject = -284664421,

        [EnumMember]
        GetJobScheduleDailyById = -354645227,

        [EnumMember]
        SetJobScheduleDailyByObject = -526914991,

        [EnumMember]
        SetJobScheduleDailyById = 1019831472,

        [EnumMember]
        RemoveJobScheduleDailyByObject = -933569395,

        [EnumMember]
        RemoveJobScheduleDailyById = 1576906829,

        /// <summary>
        /// Unlike the daily, interval, monthly and weekly families, this group has a single Add and
        /// a single Get member, and only Set and Remove are split into ByObject and ById.
        /// </summary>
        [EnumMember]
        AddJobSchedule = 1528797589,

        [EnumMember]
        GetJobSchedule = 1845952525,

        [EnumMember]
        SetJobScheduleByObject = -948597940,

        [EnumMember]
        SetJobScheduleById = -378975341,

        [EnumMember]
        RemoveJobScheduleByObject = -1564703377,

        [EnumMember]
        RemoveJobScheduleById = 1909672026,

        /// <summary>
        /// Add and Set for scripts each come in a SerializedParameter and a Parameter form,
        /// alongside whole-script Set by object or id.
        /// </summary>
        [EnumMember]
        AddJobScriptSerializedParameter = 95490160,

        [EnumMember]
        AddJobScriptParameter = -735114042,

        [EnumMember]
        GetJobScript = 1476699570,

        [EnumMember]
        SetJobScriptByObject = -107432767,

        [EnumMember]
        SetJobScriptById = -657110324,

        [EnumMember]
        SetJobScriptSerializedParameter = -1981511019,

        [EnumMember]
        SetJobScriptParameter = 1269521071,

        [EnumMember]
        RemoveJobScriptByObject = -1209099098,

        [EnumMember]
        RemoveJobScriptById = -887655034,

        [EnumMember]
        AddScheduledJobByObject = -799474037,

        [EnumMember]
        AddScheduledJobById = -99976492,

        [EnumMember]
        GetScheduledJobByObject = 930474556,

        [EnumMember]
        GetScheduledJobById = -422689496,

        [EnumMember]
        SetScheduledJobByObject = 1861747046,

        [EnumMember]
        SetScheduledJobById = -733002563,

        [EnumMember]
        RemoveScheduledJobByObject = 1143481213,

        [EnumMember]
        RemoveScheduledJobById = -2141448238,

        [EnumMember]
        StopScheduledJobByObject = 2094088120,

        [EnumMember]
        StopScheduledJobById = 996549304,

        [EnumMember]
        AddHold = 292335583,

        [EnumMember]
        GetHold = 465899356,

        [EnumMember]
        SetHoldByObject = -678362251,

        [EnumMember]
        SetHoldById = 70104319,

        [EnumMember]
        RemoveHoldByObject = -853746542,

        [EnumMember]
        RemoveHoldById = -137357953,

        [EnumMember]
        ReleaseHoldByObject = -699640584,

        [EnumMember]
        ReleaseHoldById = 1450912752,

        /// <summary>
        /// Declaration order has no effect on any value here, because every member is numbered
        /// explicitly, so moving a line changes nothing that is serialized or cast.
        /// </summary>
        [EnumMember]
        SearchManualQueue = 1256556607,

        [EnumMember]
        SetWorkItem = -546497524,

        [EnumMember]
        SearchWorkQueue = -201017515,

        [EnumMember]
        SetWorkQueue = 1517980029,

        [EnumMember]
        DeleteWorkQueue = 1490698152,

        /// <summary>
        /// These two Remove members sit apart from the rest of the service endpoint family further
        /// down; grouping in the file does not tie them together in any way.
        /// </summary>
        [EnumMember]
        RemoveServiceEndpointServiceEndpoint = 1909947922,

        [EnumMember]
        RemoveServiceEndpointServiceName = 782720922,

        [EnumMember]
        AddStepDefinitionSerializedParameter = 357623427,

        [EnumMember]
        AddStepDefinitionParameter = -1509973097,

        [EnumMember]
        GetStepDefinition = 1670908842,

        [EnumMember]
        SetStepDefinition = 802600669,

        [EnumMember]
        RemoveStepDefinition = -368455651,

        [EnumMember]
        AddRequiredPackage = 1979993447,

        [EnumMember]
        GetRequiredPackage = -280828299,

        [EnumMember]
        SetRequiredPackage = -1999680026,

        [EnumMember]
        RemoveRequiredPackage = 733991179,

        [EnumMember]
        AddInstalledPackageObject = 798432043,

        [EnumMember]
        AddInstalledPackageId = 74410309,

        [EnumMember]
        GetInstalledPackage = -1948343085,

        [EnumMember]
        SetInstalledPackage = -445905335,

        [EnumMember]
        RemoveInstalledPackage = 632602495,

        [EnumMember]
        AddStepPackage = 1352955633,

        [EnumMember]
        GetStepPackage = 2029474105,

        [EnumMember]
        SetStepPackage = -661902902,

        [EnumMember]
        RemoveStepPackage = -991940544,

        [EnumMember]
        AddWorkerByObject = -768630313,

        [EnumMember]
        AddWorkerById = 335926207,

        [EnumMember]
        GetWorker = -1573836974,

        [EnumMember]
        SetWorker = -1560352959,

        /// <summary>
        /// Worker credentials can be updated either from explicit credentials or from a credential
        /// object, and the endpoint family below has the same pair.
        /// </summary>
        [EnumMember]
        InstallWorker = -81161207,

        [EnumMember]
        UninstallWorker = 123038698,

        [EnumMember]
        UpdateWorkerExplicitCredentials = 1521245571,

        [EnumMember]
        UpdateWorkerCredentialObject = 1016755432,

        [EnumMember]
        RemoveWorker = 1968040935,

        /// <summary>
        /// Start and Stop for workers each have four members, one for every combination of
        /// WorkerSet or Specific with the plain or ExplicitCredentials form.
        /// </summary>
        [EnumMember]
        StartWorkerWorkerSet = -1076232051,

        [EnumMember]
        StartWorkerWorkerExplicitCredentials = 68765578,

        [EnumMember]
        StartWorkerSpecificExplicitCredentials = 1830059322,

        [EnumMember]
        StartWorkerSpecificWorkerSet = 958749031,

        [EnumMember]
        StopWorkerWorkerSet = 218054049,

        [EnumMember]
        StopWorkerWorkerExplicitCredentials = -574050872,

        [EnumMember]
        StopWorkerSpecificExplicitCredentials = -10314722,

        [EnumMember]
        StopWorkerSpecificWorkerSet = 88570968,

        [EnumMember]
        SyncWorkerByObject = 1846867892,

        [EnumMember]
        SyncWorkerById = -187252334,

        /// <summary>
        /// Workflows add Copy, CheckOut, CheckIn and UndoCheckOut to the usual Add, Get, Set and
        /// Remove, each except Add and Get in ByObject and ById forms.
        /// </summary>
        [EnumMember]
        AddWorkflow = 1717321918,

        [EnumMember]
        GetWorkflow = 1946444671,

        [EnumMember]
        SetWorkflowByObject = 475280911,

        [EnumMember]
        SetWorkflowById = -1937681878,

        [EnumMember]
        RemoveWorkflowByObject = -1464290461,

        [EnumMember]
        RemoveWorkflowById = -1999053392,

        [EnumMember]
        CopyWorkflowByObject = -1233938506,

        [EnumMember]
        CopyWorkflowById = 412321525,

        [EnumMember]
        CheckOutWorkflowByObject = -135743236,

        [EnumMember]
        CheckOutWorkflowById = 377919769,

        [EnumMember]
        CheckInWorkflowByObject = 1924614837,

        [EnumMember]
        CheckInWorkflowById = 1001893746,

        [EnumMember]
        UndoCheckOutWorkflowByObject = -700642963,

        [EnumMember]
        UndoCheckOutWorkflowById = 2052349854,

        [EnumMember]
        AddActivityByObject = -55515012,

        [EnumMember]
        AddActivityById = 1023096338,

        [EnumMember]
        GetActivityByObject = 1482412287,

        [EnumMember]
        GetActivityById = 2087672714,

        [EnumMember]
        SetActivityByObject = -117481290,

        [EnumMember]
        SetActivityById = -1455623264,

        [EnumMember]
        RemoveActivityByObject = 2043080482,

        [EnumMember]
        RemoveActivityById = -125572049,

        [EnumMember]
        AddJobScheduleIntervalByObject = 1345981668,

        [EnumMember]
        AddJobScheduleIntervalById = 1704005986,

        [EnumMember]
        GetJobScheduleIntervalByObject = -396491216,

        [EnumMember]
        GetJobScheduleIntervalById = 1312715898,

        [EnumMember]
        SetJobScheduleIntervalByObject = -344356101,

        [EnumMember]
        SetJobScheduleIntervalById = -675810670,

        [EnumMember]
        RemoveJobScheduleIntervalByObject = 2136587395,

        [EnumMember]
        RemoveJobScheduleIntervalById = -1132504244,

        [EnumMember]
        AddJobScheduleMonthlyByObject = 1768325515,

        [EnumMember]
        AddJobScheduleMonthlyById = -665544351,

        [EnumMember]
        GetJobScheduleMonthlyByObject = 1190548736,

        [EnumMember]
        GetJobScheduleMonthlyById = -270378181,

        [EnumMember]
        SetJobScheduleMonthlyByObject = 1443471010,

        [EnumMember]
        SetJobScheduleMonthlyById = 783837460,

        [EnumMember]
        RemoveJobScheduleMonthlyByObject = -1065767461,

        [EnumMember]
        RemoveJobScheduleMonthlyById = 1408119844,

        [EnumMember]
        AddJobScheduleWeeklyByObject = -1624857331,

        [EnumMember]
        AddJobScheduleWeeklyById = -657222353,

        [EnumMember]
        GetJobScheduleWeeklyByObject = -102657150,

        [EnumMember]
        GetJobScheduleWeeklyById = 277271519,

        [EnumMember]
        SetJobScheduleWeeklyByObject = -523281854,

        [EnumMember]
        SetJobScheduleWeeklyById = 373142647,

        [EnumMember]
        RemoveJobScheduleWeeklyByObject = -969703274,

        [EnumMember]
        RemoveJobScheduleWeeklyById = -1874938956,

        /// <summary>
        /// From here the members cover logging, then batches with their documents and pages, manual
        /// queues and batch locking.
        /// </summary>
        [EnumMember]
        InsertLogEntry = 852423928,

        [EnumMember]
        GetLogs = -363202001,

        [EnumMember]
        AddDocument = -1461466221,

        [EnumMember]
        AddPage = 1471369653,

        [EnumMember]
        RemovePage = 899661406,

        [EnumMember]
        RemoveDocument = -4113939,

        [EnumMember]
        CopyPage = -599403649,

        [EnumMember]
        CopyDocument = -510594848,

        [EnumMember]
        CommitBatch = -53958775,

        [EnumMember]
        DeleteBatch = -93724838,

        [EnumMember]
        GetBatch = -811445973,

        [EnumMember]
        GetBatches = -1773556793,

        [EnumMember]
        GetManualQueueDefinitions = 1360049122,

        /// <summary>
        /// This value and the one for RemoveManualQueue are 10000 apart, and GetPageBytes and
        /// GetPagesBytes below are 6 apart with names one letter apart, so check the exact member
        /// when dispatching.
        /// </summary>
        [EnumMember]
        GetManualQueueDelta = 1568107465,

        [EnumMember]
        RemoveManualQueue = 1568117465,

        [EnumMember]
        GetPageBytes = 814389166,

        [EnumMember]
        GetPagesBytes = 814389160,

        [EnumMember]
        LockBatch = 1064023297,

        /// <summary>
        /// Ping and GetVersion take no entity, unlike most members here.
        /// </summary>
        [EnumMember]
        Ping = 1275795232,

        [EnumMember]
        MoveDocument = 369000035,

        [EnumMember]
        MovePage = -96570710,

        [EnumMember]
        SaveBatch = 561887328,

        [EnumMember]
        SetBatch = -800293080,

        [EnumMember]
        SetBatchMetadata = 979792785,

        [EnumMember]
        SetDocumentMetadata = 741820364,

        [EnumMember]
        SetPageMetadata = 1498376228,

        [EnumMember]
        TryGetManualBatch = -1095613176,

        [EnumMember]
        UnlockBatch = 2046344362,

        [EnumMember]
        KeepBatchAlive = 355778466,

        /// <summary>
        /// ProcessCommands is itself one of the commands, alongside the individual operations it
        /// shares this list with.
        /// </summary>
        [EnumMember]
        ProcessCommands = 1329687322,

        [EnumMember]
        GetWorkflowLite = -1616490522,

        [EnumMember]
        RemoveDocumentMetadata = 1561051724,

        [EnumMember]
        RemovePageMetadata = -503774283,

        [EnumMember]
        RemoveBatchMetadata = -792383941,

        [EnumMember]
        GetVersion = 1807174016,

        [EnumMember]
        DownloadBatch = 346423788,

        [EnumMember]
        StopBatch = -1696577217,

        [EnumMember]
        GetActivities = -1840859411,

        [EnumMember]
        GetInstallStatus = -1133882896,

        [EnumMember]
        GetCachePathTemp = 1019453924,

        [EnumMember]
        RemoveCachePathTemp = -2036223393,

        [EnumMember]
        GetDatabaseInformation = -908896689,

        /// <summary>
        /// Monitor, cache and reporting databases each get Add, NewAtomicValues, Update, Get, Set
        /// and Remove; only the cache database also has Reset.
        /// </summary>
        [EnumMember]
        AddMonitorDatabase = -2007651788,

        [EnumMember]
        NewMonitorDatabaseAtomicValues = -1182965062,

        [EnumMember]
        UpdateMonitorDatabase = -1771314333,

        [EnumMember]
        GetMonitorDatabase = 870352246,

        [EnumMember]
        SetMonitorDatabase = -1837156031,

        [EnumMember]
        RemoveMonitorDatabase = -199134235,

        [EnumMember]
        AddCacheDatabase = -973328348,

        [EnumMember]
        NewCacheDatabaseAtomicValues = -101925580,

        [EnumMember]
        UpdateCacheDatabase = -160809857,

        [EnumMember]
        GetCacheDatabase = -775144487,

        [EnumMember]
        SetCacheDatabase = -1469475539,

        [EnumMember]
        RemoveCacheDatabase = -936716841,

        [EnumMember]
        ResetCacheDatabase = 1801555942,

        /// <summary>
        /// Cache paths are added either from explicit credentials or from a credential object, then
        /// read, changed or removed by single members.
        /// </summary>
        [EnumMember]
        AddCachePathExplicitCredentials = -1997499491,

        [EnumMember]
        AddCachePathCredentialObject = 1911424424,

        [EnumMember]
        GetCachePath = -1433965994,

        [EnumMember]
        SetCachePath = 1757109677,

        [EnumMember]
        RemoveCachePath = 746045848,

        [EnumMember]
        AddReportingDatabase = -1228792955,

        [EnumMember]
        NewReportingDatabaseAtomicValues = -655314030,

        [EnumMember]
        UpdateReportingDatabase = 1668011237,

        [EnumMember]
        GetReportingDatabase = 1411410826,

        [EnumMember]
        SetReportingDatabase = -1989006093,

        [EnumMember]
        RemoveReportingDatabase = -1728276454,

        [EnumMember]
        AddRole = 1598165454,

        [EnumMember]
        GetRole = 96480969,

        [EnumMember]
        SetRole = -614996732,

        [EnumMember]
        RemoveRole = 1423262518,

        /// <summary>
        /// Service endpoints follow the worker pattern: Start and Stop each have four members,
        /// combining EndpointSet or Specific with the plain or ExplicitCredentials form.
        /// </summary>
        [EnumMember]
        AddServiceEndpointEndpoint = 153573280,

        [EnumMember]
        AddServiceEndpointExplicit = 858791103,

        [EnumMember]
        InstallServiceEndpoint = 1678375397,

        [EnumMember]
        UninstallServiceEndpointExplicitCredentials = 181860076,

        [EnumMember]
        UninstallServiceEndpointCredentialObject = 1796812620,

        [EnumMember]
        GetServiceEndpoint = -1001460073,

        [EnumMember]
        SetServiceEndpoint = -1401126769,

        [EnumMember]
        StartServiceEndpointEndpointSet = 2034427412,

        [EnumMember]
        StartServiceEndpointEndpointExplicitCredentials = 1915129788,

        [EnumMember]
        StartServiceEndpointSpecificExplicitCredentials = 60595120,

        [EnumMember]
        StartServiceEndpointSpecificEndpoint = -1626771791,

        [EnumMember]
        StopServiceEndpointEndpointSet = -852432496,

        [EnumMember]
        StopServiceEndpointEndpointExplicitCredentials = 660630796,

        [EnumMember]
        StopServiceEndpointSpecificExplicitCredentials = 1267185300,

        [EnumMember]
        StopServiceEndpointSpecificEndpoint = -18104491,

        [EnumMember]
        UpdateServiceEndpointExplicitCredentials = -1375282858,

        [EnumMember]
        UpdateServiceEndpointCredentialObject = -31121091,
    }
}
