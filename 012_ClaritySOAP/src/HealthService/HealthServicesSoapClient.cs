/*
 * Exposes the ServerHealth service's operations as plain method calls over a WCF channel. Every
 * method forwards its arguments unchanged to the channel of the same name, and each operation
 * comes in a blocking form and a Task-returning form that share that one channel. Most operations
 * take ordinary parameters, while RevitWarningEncountered, GetRevitWarnings and
 * RefreshModelMeticsSummary take and return the message-contract classes from HealthServiceTypes.
 * Errors from the service or transport surface as exceptions from these calls, and after a fault
 * the client cannot be reused and must be aborted and recreated.
 */
namespace ClaritySOAP.HealthService {
    /// <summary>
    /// Lets the debugger step over these one-line forwarding bodies straight into the channel call.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HealthServicesSoapClient : System.ServiceModel.ClientBase<HealthServicesSoap>, HealthServicesSoap {

        /// <summary>
        /// Binding and address come only from the caller; no configuration file is consulted, and
        /// the channel opens on the first call.
        /// </summary>
        public HealthServicesSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// No result comes back, so success is known only by the absence of an exception.
        /// </summary>
        public void TrackLocalServer(string machineName, string externalIpAddress, string internalIpAddress) {
            base.Channel.TrackLocalServer(machineName, externalIpAddress, internalIpAddress);
        }

        /// <summary>
        /// The returned Task completes or faults with the call; awaiting it is the only way to
        /// observe errors.
        /// </summary>
        public System.Threading.Tasks.Task TrackLocalServerAsync(string machineName, string externalIpAddress, string internalIpAddress) {
            return base.Channel.TrackLocalServerAsync(machineName, externalIpAddress, internalIpAddress);
        }

        /// <summary>
        /// The diagnostics array is serialized as given, so null or empty arrays reach the service
        /// unchanged, and the bool is whatever the service reports.
        /// </summary>
        public bool TrackServerHealth(string certificateName, Diagnostic[] diagnostics) {
            return base.Channel.TrackServerHealth(certificateName, diagnostics);
        }

        public System.Threading.Tasks.Task<bool> TrackServerHealthAsync(string certificateName, Diagnostic[] diagnostics) {
            return base.Channel.TrackServerHealthAsync(certificateName, diagnostics);
        }

        /// <summary>
        /// Arguments travel positionally in this exact order, fileSize as a long and duration as a
        /// float, so adding or moving a parameter changes the message the service receives.
        /// </summary>
        public bool TrackRevitPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated) {
            return base.Channel.TrackRevitPerformance(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, duration, dateCreated);
        }

        public System.Threading.Tasks.Task<bool> TrackRevitPerformanceAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated) {
            return base.Channel.TrackRevitPerformanceAsync(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, duration, dateCreated);
        }

        /// <summary>
        /// Same parameter list as TrackRevitPerformance, except that the float carries a metric
        /// value instead of a duration.
        /// </summary>
        public bool TrackRevitMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated) {
            return base.Channel.TrackRevitMetric(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, metric, dateCreated);
        }

        public System.Threading.Tasks.Task<bool> TrackRevitMetricAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated) {
            return base.Channel.TrackRevitMetricAsync(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, metric, dateCreated);
        }

        /// <summary>
        /// operations and metrics go out as two separate arrays; nothing here checks that their
        /// lengths agree, so any pairing by index rests on the caller.
        /// </summary>
        public bool TrackRevitMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated) {
            return base.Channel.TrackRevitMetrics(revitUsername, modelIdentifier, revitVersion, operations, fromMachine, accelerator, fileSize, metrics, dateCreated);
        }

        public System.Threading.Tasks.Task<bool> TrackRevitMetricsAsync(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated) {
            return base.Channel.TrackRevitMetricsAsync(revitUsername, modelIdentifier, revitVersion, operations, fromMachine, accelerator, fileSize, metrics, dateCreated);
        }

        /// <summary>
        /// The AutoCAD operations reuse the Revit parameter names and types exactly, so a call
        /// built for one family can be switched to the other by name alone.
        /// </summary>
        public bool TrackAutoCADPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated) {
            return base.Channel.TrackAutoCADPerformance(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, duration, dateCreated);
        }

        public System.Threading.Tasks.Task<bool> TrackAutoCADPerformanceAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, System.DateTime dateCreated) {
            return base.Channel.TrackAutoCADPerformanceAsync(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, duration, dateCreated);
        }

        public bool TrackAutoCADMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated) {
            return base.Channel.TrackAutoCADMetric(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, metric, dateCreated);
        }

        public System.Threading.Tasks.Task<bool> TrackAutoCADMetricAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, System.DateTime dateCreated) {
            return base.Channel.TrackAutoCADMetricAsync(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, metric, dateCreated);
        }

        /// <summary>
        /// Like TrackRevitMetrics, the two arrays are sent independently with no length check.
        /// </summary>
        public bool TrackAutoCADMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated) {
            return base.Channel.TrackAutoCADMetrics(revitUsername, modelIdentifier, revitVersion, operations, fromMachine, accelerator, fileSize, metrics, dateCreated);
        }

        public System.Threading.Tasks.Task<bool> TrackAutoCADMetricsAsync(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, System.DateTime dateCreated) {
            return base.Channel.TrackAutoCADMetricsAsync(revitUsername, modelIdentifier, revitVersion, operations, fromMachine, accelerator, fileSize, metrics, dateCreated);
        }

        /// <summary>
        /// The caller builds a RevitWarningEncounteredRequest with warning, count and modelId and
        /// reads RevitWarningEncounteredResult from the response.
        /// </summary>
        public RevitWarningEncounteredResponse RevitWarningEncountered(RevitWarningEncounteredRequest request) {
            return base.Channel.RevitWarningEncountered(request);
        }

        public System.Threading.Tasks.Task<RevitWarningEncounteredResponse> RevitWarningEncounteredAsync(RevitWarningEncounteredRequest request) {
            return base.Channel.RevitWarningEncounteredAsync(request);
        }

        /// <summary>
        /// Takes the model id wrapped in GetRevitWarningsRequest and returns the response wrapper,
        /// not the bare array.
        /// </summary>
        public GetRevitWarningsResponse GetRevitWarnings(GetRevitWarningsRequest request) {
            return base.Channel.GetRevitWarnings(request);
        }

        public System.Threading.Tasks.Task<GetRevitWarningsResponse> GetRevitWarningsAsync(GetRevitWarningsRequest request) {
            return base.Channel.GetRevitWarningsAsync(request);
        }

        /// <summary>
        /// Same request-and-response pattern as the warning calls: modelId in, a single bool out.
        /// </summary>
        public RefreshModelMeticsSummaryResponse RefreshModelMeticsSummary(RefreshModelMeticsSummaryRequest request) {
            return base.Channel.RefreshModelMeticsSummary(request);
        }

        public System.Threading.Tasks.Task<RefreshModelMeticsSummaryResponse> RefreshModelMeticsSummaryAsync(RefreshModelMeticsSummaryRequest request) {
            return base.Channel.RefreshModelMeticsSummaryAsync(request);
        }

        /// <summary>
        /// Unlike the three neighbouring model operations, this one uses plain parameters, and
        /// withGuidanceOnly is passed through unchanged.
        /// </summary>
        public WebMetric[] GetModelMetrics(string modelId, bool withGuidanceOnly) {
            return base.Channel.GetModelMetrics(modelId, withGuidanceOnly);
        }

        public System.Threading.Tasks.Task<WebMetric[]> GetModelMetricsAsync(string modelId, bool withGuidanceOnly) {
            return base.Channel.GetModelMetricsAsync(modelId, withGuidanceOnly);
        }

    }
}
