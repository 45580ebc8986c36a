/*
 * Runs the add-in work that needs Revit or the network: finding a model's id, calling the server's
 * SOAP services (task, change requests, health) and REST endpoints, and talking to Revit Server
 * hosts. SOAP clients are built per call from createBinding and clarityAddress for the host that
 * hostOrLast resolves, so those calls need a prior sign-in or an explicit host. REST reporting of
 * model time, CAD info and client issues goes through postJson to the host from GetConnectionInfo.
 * What cannot be sent is written to cache files, which the Read... methods queue again in a later
 * session. Static state (queued issues, the Revit Server mutex, watcher and binding, and the Revit
 * version) is shared by all controller instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CentralServerWebServices.Models.SOAP;
using Clarity.Core.ServiceContract;
using ClarityAPI;
using ClarityAPI.Objects;
using ClarityClient.Objects;
using ClarityClient.Objects.Glue;
using ClaritySOAP.HealthService;
using Newtonsoft.Json;

namespace ClarityClient
{
    /// <summary>
    /// The add-in's controller: the Clarity server calls that need Revit (model id, metrics, change
    /// requests, open/sync times, CAD info, model time, client issues) and the Revit Server side
    /// (hosts file RSN.ini, proxies, mutex). Sign-in and the cached-data files are CoreController's.
    /// </summary>
    class Controller : CoreController
    {
        /// <summary>
        /// May be null. The members that read it use null-conditional access and then return null.
        /// </summary>
        private readonly UIApplication _uiApp;

        /// <summary>
        /// Every access in this class takes a lock on the list; SendLogs swaps its contents out
        /// under that lock.
        /// </summary>
        private static readonly List<ClientIssue> _logs = new List<ClientIssue>();
        private static Mutex _rsMutex;
        /// <summary>
        /// True only after WaitOne succeeded or an abandoned mutex was taken over. DisposeRSMutex
        /// releases only then, because ReleaseMutex by a non-owner throws.
        /// </summary>
        private static bool _rsMutexOwned;
        private static FileSystemWatcher _rsnWatcher;
        private static System.ServiceModel.Channels.Binding _rsBinding;

        /// <summary>
        /// Set by each controller whose application reports a version, so the latest one wins; null
        /// until the first such controller.
        /// </summary>
        private static string _revitVersion;

        public Controller(UIApplication uiApp)
        {
            _uiApp = uiApp;
            string version = uiApp?.Application?.VersionNumber;
            // A null or empty version leaves any earlier value in place.
            if (!string.IsNullOrEmpty(version)) _revitVersion = version;
        }

        /// <summary>
        /// The Revit release, e.g. "2025": the running application's, once a controller has seen it,
        /// else the loaded Revit API's (RevitAPI 25.x is Revit 2025).
        /// </summary>
        internal static string RevitVersion
        {
            get
            {
                if (_revitVersion != null) return _revitVersion;
                int major = typeof(Document).Assembly.GetName().Version.Major;
                // The "00" format pads one-digit majors, so major 9 gives "2009". Majors of 100 or
                // more are returned unchanged.
                return major < 100 ? "20" + major.ToString("00") : major.ToString();
            }
        }

        #region -- model identity --

        /// <summary>
        /// The model's identifier on the Clarity server: the user-visible central path of a
        /// workshared model (RSN://host/..., a UNC or drive path, or a cloud path), else the file
        /// path. Null for an unsaved or detached model. server is the Revit Server host of an RSN path.
        /// </summary>
        internal string GetModelId(Document doc, out string server)
        {
            server = null;
            if (doc == null) return null;
            string id;
            if (doc.IsWorkshared)
            {
                // A detached copy no longer belongs to a central model, so it has no server id.
                if (doc.IsDetached) return null;
                ModelPath central = doc.GetWorksharingCentralModelPath();
                id = central == null ? null : ModelPathUtils.ConvertModelPathToUserVisiblePath(central);
            }
            else
            {
                id = doc.PathName;
            }
            // An unsaved, non-workshared document has an empty PathName, so it also ends here with
            // server left null.
            if (string.IsNullOrEmpty(id)) return null;
            server = GetHostFromLocation(id);
            return id;
        }

        /// <summary>The host of an "RSN://host/..." path, else null.</summary>
        internal static string GetHostFromLocation(string location)
        {
            if (string.IsNullOrEmpty(location)) return null;
            Match m = Regex.Match(location, @"^RSN://([^/\\]+)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>
        /// A drive-letter path with the drive replaced by the network share it maps to, e.g.
        /// "X:\Proj\A.rvt" with X: = \\srv\share gives "\\srv\share\Proj\A.rvt". The path stays as
        /// it is when the drive is not a mapped network drive.
        /// </summary>
        internal static string GetUNCModelId(string modelId)
        {
            return GetUNCModelId(modelId, Controllers.NativeMethods.GetConnection);
        }

        /// <summary>
        /// The drive lookup is a parameter; the public overload passes the native connection
        /// lookup.
        /// </summary>
        internal static string GetUNCModelId(string modelId, Func<string, string> driveToShare)
        {
            // Only "X:..." paths qualify. UNC, RSN and cloud paths are returned unchanged because
            // their second character is not ':'.
            if (string.IsNullOrEmpty(modelId) || modelId.Length < 2 || modelId[1] != ':') return modelId;
            try
            {
                // Passes just the drive, e.g. "X:".
                string share = driveToShare(modelId.Substring(0, 2));
                if (string.IsNullOrEmpty(share)) return modelId;
                // TrimEnd avoids a doubled separator: share "\\srv\share\" plus "\Proj\A.rvt"
                // gives "\\srv\share\Proj\A.rvt".
                return share.TrimEnd('\\', '/') + modelId.Substring(2);
            }
            catch (Exception ex)
            {
                // A failed lookup is logged and the original path kept, so the caller still gets a
                // usable id.
                ExternalApp.Log("Unable to find the network share of " + modelId + ": " + ex.GetType().Name + ": " + ex.Message);
                return modelId;
            }
        }

        internal override string GetCurrrentModelNameForTask()
        {
            string server;
            var doc = _uiApp?.ActiveUIDocument?.Document;
            string id = GetModelId(doc, out server);
            // Converting drive-letter ids lets a model opened through a mapped drive report the
            // same id as one opened through the share itself.
            if (!string.IsNullOrEmpty(id) && id.Length > 1 && id[1] == ':')
            {
                id = GetUNCModelId(id);
            }
            return id;
        }

        /// <summary>The Revit user name (the Autodesk sign-in name), which the server keeps as the user's Revit user name.</summary>
        internal override string GetCurrentAutodeskUserId()
        {
            return _uiApp?.Application?.Username;
        }

        /// <summary>Shows the space-programming panel when the server licenses that module.</summary>
        internal override void CheckOnSpaceProgramming(string host)
        {
            try
            {
                ManifestModel manifest = GetClarityManifest(host);
                // Licensed when any module with a valid license has "Space" in its name, ignoring
                // case. A null manifest or module list counts as not licensed.
                bool licensed = manifest?.AdditionalModules != null &&
                    manifest.AdditionalModules.Any(m => m.LicenseValid && m.Name != null && m.Name.IndexOf("Space", StringComparison.OrdinalIgnoreCase) >= 0);
                ExternalApp.Log("Space Programming " + (licensed ? "is" : "is not") + " licensed on " + host);
                if (licensed)
                {
                    ExternalApp.EnableSpace();
                    ExternalApp.RegisterSpaceDock();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the manifest request, is only logged and the panel stays
                // hidden.
                ExternalApp.Log("Unable to check on Space Programming at " + host, ex);
            }
        }

        /// <summary>The Clarity server to report to: the last one signed in to, else the metrics server of the settings; null when neither is known.</summary>
        internal static ConnectionInfo GetConnectionInfo()
        {
            // The last host signed in to wins over DefaultServerForMetrics from the settings.
            string host = GetLastHost();
            var settings = ExternalApp.GetClaritySettings();
            if (string.IsNullOrEmpty(host) && settings != null)
            {
                host = settings.DefaultServerForMetrics;
            }
            if (string.IsNullOrEmpty(host)) return null;

            var info = new ConnectionInfo { Host = host, UseSSL = getSSL(host) };
            // REST auth is fetched only when a SOAP token exists for the host.
            if (!string.IsNullOrEmpty(GetCurrentToken(host)))
            {
                try
                {
                    info.Auth = GetCurrentRESTToken(host);
                }
                catch (Exception ex)
                {
                    // A failed REST sign-in is logged and the info is still returned without Auth,
                    // so postJson still posts.
                    ExternalApp.Log("Unable to get the REST sign-in of " + host, ex);
                }
            }
            return info;
        }

        #endregion

        #region -- Clarity server calls --

        private static ClaritySOAP.TaskService.ClarityServiceHeader taskHeader(string host)
        {
            return ClientFactory.CreateTaskServiceHeader(GetCurrentUser(host), GetCurrentToken(host));
        }

        private static string hostOrLast(string host)
        {
            if (string.IsNullOrEmpty(host)) host = GetLastHost();
            // Thrown to every server call below that gets no host while nobody has signed in.
            if (string.IsNullOrEmpty(host)) throw new ApplicationException("It does not appear that you have signed in to your Clarity Server?");
            return host;
        }

        /// <summary>The external id of the Clarity project that holds the model, or null.</summary>
        internal string GetModelProject(string modelId, string host)
        {
            host = hostOrLast(host);
            // A new task client per call; a null return means the model belongs to no project.
            return ClientFactory.CreateTask(host, getSSL(host)).GetModelProject(taskHeader(host), modelId);
        }

        private static ChangeRequestService.ChangeRequestsSoapClient createChangeRequests(string host, out ChangeRequestService.ClarityServiceHeader header)
        {
            header = new ChangeRequestService.ClarityServiceHeader { UserName = GetCurrentUser(host), Token = GetCurrentToken(host), MachineName = Environment.MachineName };
            return new ChangeRequestService.ChangeRequestsSoapClient(createBinding(getSSL(host)), clarityAddress(host, "ChangeRequests.asmx"));
        }

        internal IList<ChangeRequest> GetChangeRequests(string modelId)
        {
            string host = hostOrLast(null);
            ChangeRequestService.ClarityServiceHeader header;
            var client = createChangeRequests(host, out header);
            // A null result becomes an empty list, so callers never see null.
            return (client.GetActiveChangeRequests(header, modelId) ?? new ChangeRequest[0]).ToList();
        }

        internal bool UpdateChangeRequest(string changeRequestId, string status, string comment)
        {
            string host = hostOrLast(null);
            ChangeRequestService.ClarityServiceHeader header;
            var client = createChangeRequests(host, out header);
            return client.UpdateChangeRequest(header, changeRequestId, status, comment);
        }

        private static HealthServicesSoapClient createHealth(string host)
        {
            return new HealthServicesSoapClient(createBinding(getSSL(host)), clarityAddress(host, "HealthServices.asmx"));
        }

        /// <summary>Sends the metric values of the model to the server (health service TrackRevitMetrics).</summary>
        internal void SendMetricData(Autodesk.Revit.ApplicationServices.Application app, Document doc, string modelId, string server, IList<MetricResult> results)
        {
            server = hostOrLast(server);
            // Falls back to the Windows user name when nobody is signed in to the host.
            string user = GetCurrentUser(server) ?? Environment.UserName;
            // Names and values are parallel arrays built from the same list in the same order, so
            // index i of each belongs to the same metric. Values are narrowed to float, and the
            // file size is -1 when it cannot be read.
            bool ok = createHealth(server).TrackRevitMetrics(user, modelId, app.VersionNumber,
                results.Select(r => r.Name).ToArray(), Environment.MachineName, app.CurrentRevitServerAccelerator,
                getFileSize(doc), results.Select(r => (float)r.Value).ToArray(), DateTime.UtcNow);
            // A false reply is turned into an exception so callers handle it like a failed call.
            if (!ok) throw new ApplicationException("The Clarity Server " + server + " did not take the metrics.");
        }

        /// <summary>The warnings that the server rates, with their Clarity severity.</summary>
        internal IList<RevitWarning> GetRevitWarnings(string modelId)
        {
            string host = hostOrLast(null);
            var response = createHealth(host).GetRevitWarnings(new GetRevitWarningsRequest { modelId = modelId });
            // A null response or result gives an empty list. Severity and Encountered are copied
            // after construction.
            return (response?.GetRevitWarningsResult ?? new WebRevitWarning[0]).Select(w => new RevitWarning(w.Guid, w.Name, w.Description, w.Type, w.RevitSeverity)
            {
                ClaritySeverity = w.ClaritySeverity,
                Encountered = w.Encountered
            }).ToList<RevitWarning>();
        }

        internal void SetRevitWarningEncountered(RevitWarning warning, int count, string modelId)
        {
            string host = hostOrLast(null);
            createHealth(host).RevitWarningEncountered(new RevitWarningEncounteredRequest { warning = warning, count = count, modelId = modelId });
        }

        /// <summary>
        /// Sends timed opens and syncs (health service TrackRevitPerformance) to each one's server.
        /// Sent ones leave the list and their cache file; the others are cached for the next session.
        /// </summary>
        internal static void SendOpenSaveTimes(UIControlledApplication app, List<TimedAction> actions)
        {
            // Nothing to send, so no cache is rewritten.
            if (actions == null || actions.Count == 0) return;
            string version = app?.ControlledApplication?.VersionNumber ?? RevitVersion;
            var failed = new List<TimedAction>();
            // Iterates a copy because sent actions are removed from actions inside the loop.
            foreach (var action in actions.ToList())
            {
                try
                {
                    bool ok = createHealth(action.Server).TrackRevitPerformance(action.User, action.FileId, version, action.Action.ToString(),
                        Environment.MachineName, action.Accelerator, action.FileSize, (float)action.Duration.TotalSeconds, action.ActionDate);
                    // A false reply is thrown so it takes the same caching path as a network
                    // failure.
                    if (!ok) throw new ApplicationException("not taken");
                    // Removes the cache file of an action loaded from an earlier session.
                    DeleteExistingFile(action.Filename);
                    actions.Remove(action);
                }
                catch (Exception ex)
                {
                    ExternalApp.Log("Unable to send the " + action.Action + " time of " + action.FileId + " to " + action.Server + ": " + ex.Message);
                    failed.Add(action);
                }
            }
            // Only the failed actions are passed on for caching; they also remain in actions.
            serializeTimedActions(failed);
        }

        internal static void ReadTimedActions(List<TimedAction> timedActions)
        {
            readAnyExistingTimedActions(timedActions);
        }

        internal static void ReadCachedModelTimes()
        {
            readAnyExistingModelTimes();
        }

        internal static void ReadCachedCadInfos()
        {
            readAnyExistingCADInfos();
        }

        /// <summary>Sends the session's model time, and any cached from earlier sessions (POST /REST/ModelTime).</summary>
        internal static void SendModelTime(UIApplication uiApp)
        {
            var bundle = new ModelTimeDTOBundle
            {
                UserName = Environment.UserName,
                MachineName = Environment.MachineName,
                RevitVersion = uiApp?.Application?.VersionNumber ?? RevitVersion,
                SessionStart = ExternalApp.GetSessionStart(),
                SessionEnd = DateTime.UtcNow
            };
            foreach (var t in Controllers.TimeTrackingController.GetTrackedItems())
            {
                bundle.Items.Add(new ModelTimeDTO
                {
                    DocumentName = t.DocumentName,
                    TotalMins = t.TotalMins + t.GetSplit(),
                    ElementsAdded = t.ElementsAdded,
                    ElementsModified = t.ElementsModified,
                    ElementsDeleted = t.ElementsDeleted,
                    IsDetached = t.IsDetached,
                    IsFamily = t.IsFamily
                });
            }
            // Takes the cached bundles and clears the queue before sending, so a bundle that fails
            // again is re-cached through serializeModelTime instead of staying queued twice.
            var all = new List<ModelTimeDTOBundle>(_ExistingModelTimeToSend);
            _ExistingModelTimeToSend.Clear();
            // A session with no tracked models sends only the cached bundles.
            if (bundle.Items.Count > 0) all.Add(bundle);
            foreach (var times in all)
            {
                try
                {
                    // Each bundle is sent on its own, so one failure does not stop the rest.
                    sendTimesViaHttp(times);
                }
                catch (Exception ex)
                {
                    ExternalApp.Log("Unable to send model time: " + ex.GetType().Name + ": " + ex.Message);
                    serializeModelTime(times);
                }
            }
        }

        /// <summary>Sends the Revit build and add-ins of this session, and any cached ones (POST /REST/CADInfo).</summary>
        internal static void SendCADInfo(UIApplication uiApp)
        {
            var all = new List<CADInfo>(_ExistingCADInfoToSend);
            // Cleared before sending, so each failed item is re-cached once through
            // serializeCadInfo.
            _ExistingCADInfoToSend.Clear();
            if (uiApp != null)
            {
                var app = uiApp.Application;
                var info = new CADInfo
                {
                    UserName = Environment.UserName,
                    MachineName = Environment.MachineName,
                    VersionName = app.VersionName,
                    VersionNumber = app.VersionNumber,
                    VersionBuild = app.VersionBuild,
                    SessionStart = ExternalApp.GetSessionStart()
                };
                // Records the runtime type name of each loaded external application.
                foreach (object a in uiApp.LoadedApplications)
                {
                    info.LoadedAddins.Add(a.GetType().FullName);
                }
                all.Add(info);
            }
            foreach (var info in all)
            {
                if (postJson("/CentralServerWebServices/REST/CADInfo", info))
                {
                    // Cached infos carry the file they came from, which is deleted once the server
                    // accepts them.
                    DeleteExistingFile(info.Filename);
                }
                else
                {
                    serializeCadInfo(info);
                }
            }
        }

        internal static void AddLog(ClientIssue issue)
        {
            // Locked because SendLogs may be swapping the list out at the same time.
            lock (_logs) _logs.Add(issue);
        }

        private static string logCacheFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VelbeDor Technologies", "Clarity", "CachedData", "LogIssues");
            }
        }

        /// <summary>Queues the client issues cached by an earlier session that could not send them.</summary>
        internal static void ReadCachedLogIssues()
        {
            if (!Directory.Exists(logCacheFolder)) return;
            var formatter = new BinaryFormatter();
            foreach (var file in Directory.GetFiles(logCacheFolder, "*.bin"))
            {
                try
                {
                    ClientIssue issue;
                    using (var fs = File.OpenRead(file)) issue = (ClientIssue)formatter.Deserialize(fs);
                    // Issues whose Date is more than 14 days before the local now are deleted
                    // unsent; for example, one dated 15 days ago is dropped.
                    if ((DateTime.Now - issue.Date).TotalDays > 14)
                    {
                        File.Delete(file);
                        continue;
                    }
                    // Filename marks the issue as cached, so SendLogs deletes the file on success
                    // and does not write it again on failure.
                    issue.Filename = file;
                    AddLog(issue);
                }
                catch (Exception ex)
                {
                    ExternalApp.Log("Unable to read cached client issue " + file + ": " + ex.Message);
                }
            }
        }

        /// <summary>Sends the queued client issues (POST /REST/ServerLog); on failure the unsent ones are cached.</summary>
        internal static void SendLogs()
        {
            List<ClientIssue> issues;
            lock (_logs)
            {
                // Snapshot and clear under the lock, so issues added during the post wait for the
                // next SendLogs.
                issues = _logs.ToList();
                _logs.Clear();
            }
            if (issues.Count == 0) return;
            // All issues go in one POST. On success each cached file is deleted, and issues with
            // no file are skipped by DeleteExistingFile's argument being empty.
            if (postJson("/CentralServerWebServices/REST/ServerLog", issues.Select(i => i.GetWSLog()).ToList()))
            {
                foreach (var i in issues) DeleteExistingFile(i.Filename);
                return;
            }
            Directory.CreateDirectory(logCacheFolder);
            var formatter = new BinaryFormatter();
            // Failed issues are not requeued in memory; only those without a cache file are
            // written, each to a new GUID-named file, for a later ReadCachedLogIssues to pick up.
            foreach (var i in issues.Where(i => string.IsNullOrEmpty(i.Filename)))
            {
                using (var fs = File.Create(Path.Combine(logCacheFolder, Guid.NewGuid().ToString("N") + ".bin")))
                {
                    formatter.Serialize(fs, i);
                }
            }
        }

        /// <summary>Posts JSON to the reporting server (last signed in, else the metrics server); false when there is none or it refuses.</summary>
        private static bool postJson(string path, object body)
        {
            var conn = GetConnectionInfo();
            if (conn == null)
            {
                ExternalApp.Log("There is no Clarity Server setup to receive " + path);
                return false;
            }
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "http" + (conn.UseSSL ? "s" : "") + "://" + conn.Host + path);
                // An empty token is sent when there is no sign-in for the host.
                request.Headers.Add("Token", GetCurrentToken(conn.Host) ?? string.Empty);
                request.Headers.Add("UserName", GetCurrentUser(conn.Host) ?? Environment.UserName);
                request.Headers.Add("MachineName", Environment.MachineName);
                request.Content = new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
                // .Result blocks the calling thread until the reply arrives. A failed send
                // surfaces as an exception caught below and becomes false.
                var response = _HttpClient.SendAsync(request).Result;
                ExternalApp.Log(path + " to " + conn.Host + ": " + response.StatusCode);
                // Any non-2xx status gives false, which the callers treat as "cache for later".
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Unable to send " + path + " to " + conn.Host + ": " + ex.GetType().Name + ": " + ex.Message);
                return false;
            }
        }

        private static long getFileSize(Document doc)
        {
            try
            {
                // Gives -1 for a null document, a path with no local file (unsaved or cloud), or
                // an access error.
                return doc != null && File.Exists(doc.PathName) ? new FileInfo(doc.PathName).Length : -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private static System.ServiceModel.Channels.Binding createBinding(bool ssl)
        {
            // Transport security for https hosts. The receive limit is raised to int.MaxValue so
            // large replies are not refused at BasicHttpBinding's default of 65536 bytes.
            return new BasicHttpBinding(ssl ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue
            };
        }

        private static EndpointAddress clarityAddress(string host, string service)
        {
            return new EndpointAddress("http" + (getSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/" + service);
        }

        /// <summary>With EnableSelfSigned on, https servers whose certificate is only untrusted (self-signed) are accepted.</summary>
        internal static void EnableSelfSignedSSL()
        {
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                errors == SslPolicyErrors.None || errors == SslPolicyErrors.RemoteCertificateChainErrors;
        }

        #endregion

        #region -- stored users and credentials --

        /// <summary>Starts a single sign-on: the request id that the server's sign-in page and GetSAMLResponse share.</summary>
        internal string BeginSSO()
        {
            // Each call replaces the earlier id, so only the latest sign-on can be completed.
            _SSOGuid = Guid.NewGuid().ToString();
            return _SSOGuid;
        }

        internal string[] GetRecentClarityUsers()
        {
            return getUserStoreData();
        }

        internal bool IsPasswordStored(string server, out string user, out bool secure, out bool sso)
        {
            string password;
            user = null;
            secure = false;
            sso = false;
            // The out values are set before any return, so callers always get defined values.
            if (string.IsNullOrEmpty(server)) return false;
            try
            {
                return readFromStoredSignInData(server, out user, out password, out secure, out sso);
            }
            catch (Exception ex)
            {
                // Read errors are logged and reported as "not stored".
                ExternalApp.Log("Unable to read the stored sign-in of " + server, ex);
                return false;
            }
        }

        #endregion

        #region -- Revit Server --

        /// <summary>The Revit Server hosts file of this Revit release (one host a line).</summary>
        internal static string RSNFile
        {
            get
            {
                // One file per release, e.g. for "2025": CommonApplicationData\Autodesk\Revit
                // Server 2025\Config\RSN.ini.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Autodesk", "Revit Server " + RevitVersion, "Config", "RSN.ini");
            }
        }

        internal IList<string> GetHostServers()
        {
            if (!File.Exists(RSNFile)) return new List<string>();
            // Lines are trimmed and blank ones dropped, so the list holds only host names.
            return File.ReadAllLines(RSNFile).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        internal void AddHostToFile(string host)
        {
            var hosts = GetHostServers();
            // Duplicate check ignoring case: "RS01" is not added when "rs01" is already listed.
            if (hosts.Any(h => string.Equals(h, host, StringComparison.OrdinalIgnoreCase))) return;
            // Creates the Config folder when the first host is added.
            Directory.CreateDirectory(Path.GetDirectoryName(RSNFile));
            File.AppendAllLines(RSNFile, new[] { host });
        }

        /// <summary>Journals every change of the hosts file (RSN.ini), which Revit reads for its central hosts.</summary>
        internal static void RegisterForRSNchanges()
        {
            try
            {
                string dir = Path.GetDirectoryName(RSNFile);
                // At most one watcher per process. When the folder does not exist, nothing is
                // watched until this is called again.
                if (_rsnWatcher != null || !Directory.Exists(dir)) return;
                _rsnWatcher = new FileSystemWatcher(dir, Path.GetFileName(RSNFile));
                _rsnWatcher.Changed += (s, e) => ExternalApp.Log("The Revit Server hosts file changed: " + e.FullPath);
                // Change events are raised only from this point on.
                _rsnWatcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Unable to watch the Revit Server hosts file", ex);
            }
        }

        /// <summary>
        /// Takes the add-in's named mutex for Revit Server work; one left abandoned by a Revit that
        /// ended without releasing it is taken over.
        /// </summary>
        internal static void InitializeRSMutex()
        {
            try
            {
                // The name includes the release, so Revits of different versions do not contend.
                // WaitOne(0) tries without waiting, and a Revit of the same release already
                // holding the mutex leaves _rsMutexOwned false.
                _rsMutex = new Mutex(false, "ClarityClient.RevitServer." + RevitVersion);
                _rsMutexOwned = _rsMutex.WaitOne(0);
            }
            catch (AbandonedMutexException)
            {
                // WaitOne throws AbandonedMutexException yet still grants ownership, which is why
                // owned is set to true here.
                ExternalApp.Log("Took over the abandoned Revit Server mutex.");
                _rsMutexOwned = true;
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Unable to set up the Revit Server mutex", ex);
            }
        }

        internal static void DisposeRSMutex()
        {
            if (_rsMutex == null) return;
            try
            {
                // ReleaseMutex throws ApplicationException when the calling thread does not own
                // the mutex. It is ignored so Dispose and the reset below still run.
                if (_rsMutexOwned) _rsMutex.ReleaseMutex();
            }
            catch (ApplicationException)
            {
            }
            _rsMutex.Dispose();
            _rsMutex = null;
            _rsMutexOwned = false;
        }

        /// <summary>Sets up the binding of the Revit Server proxies (admin, model and local services).</summary>
        internal static void SetupProxyFactory()
        {
            // Created once and shared by every Revit Server channel.
            if (_rsBinding != null) return;
            _rsBinding = new BasicHttpBinding(BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue
            };
        }

        /// <summary>The address of a Revit Server service: http://host/RevitServer{version}/{service}.svc.</summary>
        internal static EndpointAddress RSAddress(string host, string service)
        {
            return new EndpointAddress("http://" + host + "/RevitServer" + RevitVersion + "/" + service + ".svc");
        }

        /// <summary>A Revit Server proxy; for a host signed in to Clarity it sends the Clarity user headers (SecureEndpointBehavior).</summary>
        internal static TChannel CreateRSChannel<TChannel>(string host, string service)
        {
            SetupProxyFactory();
            // A new factory per channel, so the behavior below applies only to this host's
            // channel.
            var factory = new ChannelFactory<TChannel>(_rsBinding, RSAddress(host, service));
            if (IsServerSignedIn(host))
            {
                factory.Endpoint.EndpointBehaviors.Add(new SecureEndpointBehavior());
            }
            return factory.CreateChannel();
        }

        internal static RSModelService.ServiceSessionToken CreateRSSessionToken()
        {
            // Each token gets a new session GUID; the client version is the Revit release.
            return new RSModelService.ServiceSessionToken
            {
                SessionGUID = Guid.NewGuid().ToString(),
                UserName = Environment.UserName,
                MachineName = Environment.MachineName,
                ClientVersion = RevitVersion
            };
        }

        /// <summary>Connects to a Revit Server host: asks its model service whether it is alive and shows the result.</summary>
        internal void Connect(string host)
        {
            _view?.SetServerStatus(ServerTypeEnum.Central, ServerStatusEnum.Connecting, "Connecting to Revit Server " + host);
            try
            {
                var model = CreateRSChannel<RSModelService.ModelService>(host, "ModelService");
                var response = model.IsServiceAlive(new RSModelService.IsServiceAliveRequest(CreateRSSessionToken()));
                ((IClientChannel)model).Close();
                // A null response counts as not alive.
                bool alive = response != null && response.IsServiceAliveResult;
                _view?.SetServerStatus(ServerTypeEnum.Central, alive ? ServerStatusEnum.Good : ServerStatusEnum.Problem,
                    "Revit Server " + host + (alive ? " is running." : " did not answer as alive."));
            }
            catch (CommunicationException ex)
            {
                ExternalApp.Log("Unable to reach Revit Server " + host, ex);
                _view?.SetServerStatus(ServerTypeEnum.Central, ServerStatusEnum.Problem, "Unable to reach Revit Server " + host + ": " + ex.Message);
            }
        }

        #endregion
    }
}
