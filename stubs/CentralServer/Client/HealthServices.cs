// Central server stand-in, Revit add-in side: the health service (HealthServices.asmx) on the
// project's own contract (ClaritySOAP.HealthService). The operations that the add-in calls keep
// what it reports in ClientState; the others answer with a fault.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using CentralServerWebServices.Models.SOAP;
using ClaritySOAP.HealthService;

namespace CentralServerStandIn.Client
{
    public abstract class HealthServiceBase : HealthServicesSoap
    {
        protected static FaultException Unserved(string operation) { return new FaultException(operation + " is not served by the central server stand-in."); }

        public virtual void TrackLocalServer(string machineName, string externalIpAddress, string internalIpAddress) { throw Unserved("TrackLocalServer"); }
        public Task TrackLocalServerAsync(string machineName, string externalIpAddress, string internalIpAddress) { TrackLocalServer(machineName, externalIpAddress, internalIpAddress); return Task.CompletedTask; }
        public virtual bool TrackServerHealth(string certificateName, Diagnostic[] diagnostics) { throw Unserved("TrackServerHealth"); }
        public Task<bool> TrackServerHealthAsync(string certificateName, Diagnostic[] diagnostics) { return Task.FromResult(TrackServerHealth(certificateName, diagnostics)); }
        public virtual bool TrackRevitPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated) { throw Unserved("TrackRevitPerformance"); }
        public Task<bool> TrackRevitPerformanceAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated) { return Task.FromResult(TrackRevitPerformance(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, duration, dateCreated)); }
        public virtual bool TrackRevitMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, DateTime dateCreated) { throw Unserved("TrackRevitMetric"); }
        public Task<bool> TrackRevitMetricAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, DateTime dateCreated) { return Task.FromResult(TrackRevitMetric(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, metric, dateCreated)); }
        public virtual bool TrackRevitMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, DateTime dateCreated) { throw Unserved("TrackRevitMetrics"); }
        public Task<bool> TrackRevitMetricsAsync(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, DateTime dateCreated) { return Task.FromResult(TrackRevitMetrics(revitUsername, modelIdentifier, revitVersion, operations, fromMachine, accelerator, fileSize, metrics, dateCreated)); }
        public virtual bool TrackAutoCADPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated) { throw Unserved("TrackAutoCADPerformance"); }
        public Task<bool> TrackAutoCADPerformanceAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated) { return Task.FromResult(TrackAutoCADPerformance(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, duration, dateCreated)); }
        public virtual bool TrackAutoCADMetric(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, DateTime dateCreated) { throw Unserved("TrackAutoCADMetric"); }
        public Task<bool> TrackAutoCADMetricAsync(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float metric, DateTime dateCreated) { return Task.FromResult(TrackAutoCADMetric(revitUsername, modelIdentifier, revitVersion, operation, fromMachine, accelerator, fileSize, metric, dateCreated)); }
        public virtual bool TrackAutoCADMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, DateTime dateCreated) { throw Unserved("TrackAutoCADMetrics"); }
        public Task<bool> TrackAutoCADMetricsAsync(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, DateTime dateCreated) { return Task.FromResult(TrackAutoCADMetrics(revitUsername, modelIdentifier, revitVersion, operations, fromMachine, accelerator, fileSize, metrics, dateCreated)); }
        public virtual RevitWarningEncounteredResponse RevitWarningEncountered(RevitWarningEncounteredRequest request) { throw Unserved("RevitWarningEncountered"); }
        public Task<RevitWarningEncounteredResponse> RevitWarningEncounteredAsync(RevitWarningEncounteredRequest request) { return Task.FromResult(RevitWarningEncountered(request)); }
        public virtual GetRevitWarningsResponse GetRevitWarnings(GetRevitWarningsRequest request) { throw Unserved("GetRevitWarnings"); }
        public Task<GetRevitWarningsResponse> GetRevitWarningsAsync(GetRevitWarningsRequest request) { return Task.FromResult(GetRevitWarnings(request)); }
        public virtual RefreshModelMeticsSummaryResponse RefreshModelMeticsSummary(RefreshModelMeticsSummaryRequest request) { throw Unserved("RefreshModelMeticsSummary"); }
        public Task<RefreshModelMeticsSummaryResponse> RefreshModelMeticsSummaryAsync(RefreshModelMeticsSummaryRequest request) { return Task.FromResult(RefreshModelMeticsSummary(request)); }
        public virtual WebMetric[] GetModelMetrics(string modelId, bool withGuidanceOnly) { throw Unserved("GetModelMetrics"); }
        public Task<WebMetric[]> GetModelMetricsAsync(string modelId, bool withGuidanceOnly) { return Task.FromResult(GetModelMetrics(modelId, withGuidanceOnly)); }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class HealthService : HealthServiceBase
    {
        private readonly ClientState _client;

        public HealthService(ClientState client)
        {
            _client = client;
        }

        /// <summary>A timed open or sync of a model.</summary>
        public override bool TrackRevitPerformance(string revitUsername, string modelIdentifier, string revitVersion, string operation, string fromMachine, string accelerator, long fileSize, float duration, DateTime dateCreated)
        {
            var measure = new RevitMeasure { User = revitUsername, ModelIdentifier = modelIdentifier, RevitVersion = revitVersion, Operation = operation, Machine = fromMachine, Accelerator = accelerator, FileSize = fileSize, Value = duration, Date = dateCreated };
            lock (_client.Lock) _client.Performance.Add(measure);
            ClientState.Stored(operation + " of " + modelIdentifier + " took " + duration + " s (" + revitUsername + ")");
            return true;
        }

        /// <summary>One value per metric name, all of one model at one time.</summary>
        public override bool TrackRevitMetrics(string revitUsername, string modelIdentifier, string revitVersion, string[] operations, string fromMachine, string accelerator, long fileSize, float[] metrics, DateTime dateCreated)
        {
            if (operations == null || metrics == null || operations.Length != metrics.Length)
                return false;
            lock (_client.Lock)
            {
                for (int i = 0; i < operations.Length; i++)
                {
                    _client.Metrics.Add(new RevitMeasure { User = revitUsername, ModelIdentifier = modelIdentifier, RevitVersion = revitVersion, Operation = operations[i], Machine = fromMachine, Accelerator = accelerator, FileSize = fileSize, Value = metrics[i], Date = dateCreated });
                }
            }
            ClientState.Stored(operations.Length + " metrics of " + modelIdentifier + ": " + string.Join(", ", operations.Select((o, i) => o + "=" + metrics[i])));
            return true;
        }

        /// <summary>The rated warnings; the encountered count is of all models.</summary>
        public override GetRevitWarningsResponse GetRevitWarnings(GetRevitWarningsRequest request)
        {
            lock (_client.Lock)
            {
                return new GetRevitWarningsResponse { GetRevitWarningsResult = _client.RevitWarnings.ToArray() };
            }
        }

        /// <summary>Counts a warning that a client met; one the server does not know yet is added, unrated.</summary>
        public override RevitWarningEncounteredResponse RevitWarningEncountered(RevitWarningEncounteredRequest request)
        {
            if (request.warning == null || string.IsNullOrEmpty(request.warning.Guid))
                return new RevitWarningEncounteredResponse { RevitWarningEncounteredResult = false };
            lock (_client.Lock)
            {
                WebRevitWarning known = _client.RevitWarnings.FirstOrDefault(w => string.Equals(w.Guid, request.warning.Guid, StringComparison.OrdinalIgnoreCase));
                if (known == null)
                {
                    known = new WebRevitWarning { Guid = request.warning.Guid, Name = request.warning.Name, Description = request.warning.Description, Type = request.warning.Type, RevitSeverity = request.warning.RevitSeverity };
                    _client.RevitWarnings.Add(known);
                }
                known.Encountered += request.count;
                ClientState.Stored("warning " + known.Guid + " met " + known.Encountered + " time(s)");
            }
            return new RevitWarningEncounteredResponse { RevitWarningEncounteredResult = true };
        }
    }
}
