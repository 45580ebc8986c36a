#pragma warning disable 1591

namespace ClaritySOAP.HealthService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/ServerHealth", ConfigurationName="HealthService.HealthServicesSoap")]
    public interface HealthServicesSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackLocalServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void TrackLocalServer(string machineName, string externalIpAddress, string internalIpAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackLocalServer", ReplyAction="*")]
        System.Threading.Tasks.Task TrackLocalServerAsync(string machineName, string externalIpAddress, string internalIpAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackServerHealth", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackServerHealth(string certificateName, Diagnostic[] diagnostics);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackServerHealth", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackServerHealthAsync(string certificateName, Diagnostic[] diagnostics);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackRevitPerformance", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackRevitPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackRevitPerformance", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackRevitPerformanceAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackRevitMetric", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackRevitMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackRevitMetric", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackRevitMetricAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackRevitMetrics", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackRevitMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackRevitMetrics", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackRevitMetricsAsync(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackAutoCADPerformance", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackAutoCADPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackAutoCADPerformance", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackAutoCADPerformanceAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackAutoCADMetric", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackAutoCADMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackAutoCADMetric", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackAutoCADMetricAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackAutoCADMetrics", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrackAutoCADMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/TrackAutoCADMetrics", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> TrackAutoCADMetricsAsync(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/RevitWarningEncountered", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RevitWarningEncounteredResponse RevitWarningEncountered(RevitWarningEncounteredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/RevitWarningEncountered", ReplyAction="*")]
        System.Threading.Tasks.Task<RevitWarningEncounteredResponse> RevitWarningEncounteredAsync(RevitWarningEncounteredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/GetRevitWarnings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetRevitWarningsResponse GetRevitWarnings(GetRevitWarningsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/GetRevitWarnings", ReplyAction="*")]
        System.Threading.Tasks.Task<GetRevitWarningsResponse> GetRevitWarningsAsync(GetRevitWarningsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/RefreshModelMeticsSummary", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RefreshModelMeticsSummaryResponse RefreshModelMeticsSummary(RefreshModelMeticsSummaryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/RefreshModelMeticsSummary", ReplyAction="*")]
        System.Threading.Tasks.Task<RefreshModelMeticsSummaryResponse> RefreshModelMeticsSummaryAsync(RefreshModelMeticsSummaryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/GetModelMetrics", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WebMetric[] GetModelMetrics(string modelId, bool withGuidanceOnly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ServerHealth/GetModelMetrics", ReplyAction="*")]
        System.Threading.Tasks.Task<WebMetric[]> GetModelMetricsAsync(string modelId, bool withGuidanceOnly);
    }
}
#pragma warning restore 1591
