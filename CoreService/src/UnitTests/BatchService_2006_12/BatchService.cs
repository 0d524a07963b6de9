namespace CoreService.UnitTests.BatchService_2006_12
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    using System.Data;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "BatchServiceSoap", Namespace = "http://alvador.com/BatchService/2006/12")]
    public interface IBatchServiceSoap
    {
        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/IsAvailable", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool IsAvailable();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/UpdateMovedBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool UpdateMovedBatch(string branchName, string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/InsertRemoteBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool InsertRemoteBatch(string batchName, string[] docList);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/InsertLocalBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool InsertLocalBatch(string cachePath, string batchName, string[] docList);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/Heartbeat", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        int[] Heartbeat(string branchName, int batchesInTransit, string healthInfo);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetBatchState", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        BatchState GetBatchState(string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetCachePathList", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        string[] GetCachePathList();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetCachePaths", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        string[] GetCachePaths();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetCommunicationServiceState", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool GetCommunicationServiceState();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetLockedBatchList", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        LockedBatch[] GetLockedBatchList(string userName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetProcessBatchesInManualStep", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        System.Data.DataSet GetProcessBatchesInManualStep(string[] cachePaths, string stepName, string[] processNames);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetHybridBatchesInManualStepByProcess", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        System.Data.DataSet GetHybridBatchesInManualStepByProcess(string[] cachePaths, string stepName, string[] processNames);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetAllBatchesInManualStep", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        System.Data.DataSet GetAllBatchesInManualStep(string[] cachePaths, string stepName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/IsBatchInManualStep", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool IsBatchInManualStep(string cachePath, string batchName, string stepName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/MoveBatchToNextStep", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool MoveBatchToNextStep(string cachePath, string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/LockBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool LockBatch(string cachePath, string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/UnlockBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool UnlockBatch(string cachePath, string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/ErrorBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool ErrorBatch(string cachePath, string batchName, string error);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/InsertDocument", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool InsertDocument(string cachePath, string batchName, string docID);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetProcesses", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        ProcessDefinition[] GetProcesses();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetProcessDefinition", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        ProcessDefinition GetProcessDefinition(string processName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/LockBatchForMachine", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool LockBatchForMachine(string cachePath, string batchName, string machineName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/LockBatchForMachineAndUser", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool LockBatchForMachineAndUser(string cachePath, string batchName, string machineName, string userName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/UnlockBatchForMachine", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool UnlockBatchForMachine(string cachePath, string batchName, string machineName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/ResetLocksForMachine", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool ResetLocksForMachine(string machineName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/MoveBatchToNextActivity", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool MoveBatchToNextActivity(string cachePath, string batchName, string machineName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/SetProcessForTRDocDocument", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool SetProcessForTRDocDocument(string cachePath, string batchName, int position);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/CompleteAllTRDocForBatch", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool CompleteAllTRDocForBatch(string cachePath, string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetUniqueBatchName", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        string GetUniqueBatchName(string scannerId);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetCaptureServerVersion", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        CSVersionInfo GetCaptureServerVersion();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/DeleteAuditLogs", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool DeleteAuditLogs();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/UpdateBatchPriority", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        bool UpdateBatchPriority(string batchName, int priority);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetBatchPriority", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        int GetBatchPriority(string cachePath, string batchName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetAllProcessNameMappings", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        ProcessNameMapping[] GetAllProcessNameMappings();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/BatchService/2006/12/GetProcessNameMappings", RequestNamespace = "http://alvador.com/BatchService/2006/12", ResponseNamespace = "http://alvador.com/BatchService/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        ProcessNameMapping[] GetProcessNameMappings(string[] documentClassNames);
    }
}
