/*
 * Manages sign-in sessions to one or more central servers and wraps the SOAP, REST and plain HTTP
 * calls the client makes against them. Password sign-in and SSO sign-in record a token, user id,
 * SSL flag and local-processing flag per host in static dictionaries keyed by the lower-cased host
 * name. Most later calls read these back through GetCurrentToken, GetCurrentUser and getSSL to
 * build URLs and auth headers, so a host must be signed in before they are used. Remembered
 * credentials are written to a pipe-delimited Servers.txt that AutoLogin replays, and user names
 * go to Users.txt. Model-time, CAD and timed-action records are cached as XML files under local
 * application data for later reloading, and network calls block on their tasks.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.Xml.Serialization;

using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Web;

using System.ServiceModel;
using ClaritySOAP.ClarityAdminService;
using ClaritySOAP.SecurityService;
using ClaritySOAP.TaskService;

using CentralServerWebServices.Helpers;

using ClarityAPI;
using ClarityAPI.Objects;

using ClarityClient.Objects;

using Newtonsoft.Json;

namespace ClarityClient
{
    /// <summary>
    /// Base controller whose session state is static, so every instance shares the same signed-in
    /// hosts. GetCurrrentModelNameForTask and GetCurrentAutodeskUserId throw until a subclass
    /// overrides them, and CheckOnSpaceProgramming and SetupReplacementCommands do nothing in this
    /// class.
    /// </summary>
    class CoreController
    {
        /// <summary>
        /// Token per host, keyed by the lower-cased host name. A sign-in first blanks any existing
        /// value and only writes the new token once the server has returned a non-empty one.
        /// </summary>
        protected static Dictionary<string, string> _CurrentTokens = new Dictionary<string, string>();
        /// <summary>
        /// Lazily filled cache of REST auth providers per lower-cased host, populated by
        /// GetCurrentRESTToken. The first provider stored for a host is returned on every later
        /// lookup.
        /// </summary>
        protected static Dictionary<string, ClarityAuthProvider> _CurrentRESTTokens = new Dictionary<string, ClarityAuthProvider>();
        /// <summary>
        /// User id per lower-cased host, written by both sign-in paths and read by GetCurrentUser
        /// for request headers.
        /// </summary>
        protected static Dictionary<string, string> _CurrentUsers = new Dictionary<string, string>();
        /// <summary>
        /// SSL choice per lower-cased host, recorded at sign-in. getSSL reads it to pick between
        /// http and https for every URL this class builds.
        /// </summary>
        protected static Dictionary<string, bool> _CurrentSSLSetting = new Dictionary<string, bool>();
        /// <summary>
        /// Whether tasks run locally for each host. It is filled from checkOnLocalProcessing at the
        /// end of each sign-in, and SSO sign-in resets it to false before trying.
        /// </summary>
        protected static Dictionary<string, bool> _CurrentLocalTaskProcessingSetting = new Dictionary<string, bool>();
        /// <summary>
        /// Model-time bundles reloaded from the disk cache. Each has Filename set to its cache
        /// file, so a successful send can delete that file. The list is only appended to and never
        /// cleared here.
        /// </summary>
        protected static List<ModelTimeDTOBundle> _ExistingModelTimeToSend = new List<ModelTimeDTOBundle>();
        /// <summary>
        /// CAD records reloaded from the disk cache by readAnyExistingCADInfos. Filename points at
        /// the source file, as for the model-time list.
        /// </summary>
        protected static List<CADInfo> _ExistingCADInfoToSend = new List<CADInfo>();
        /// <summary>
        /// Key given to EncryptionHelper for passwords kept in the local Servers.txt store, used
        /// for both encrypt and decrypt, so changing it makes existing stored passwords unreadable.
        /// </summary>
        protected static string KEYSTORESTRING = "KEYSTORE_KEY_PLACEHOLDER";
        /// <summary>
        /// Key given to EncryptionHelper to encrypt the password before it is sent to the security
        /// service at sign-in.
        /// </summary>
        protected static string KEYTRANSMIT = "TRANSMIT_KEY_PLACEHOLDER";

        /// <summary>
        /// Authorization code taken from the server manifest during sign-in. Whichever host signs
        /// in last overwrites it.
        /// </summary>
        public static string AuthorizationCode = "";

        /// <summary>
        /// One HttpClient shared by every REST call in this class. Credentials are added as headers
        /// on each request rather than on the client, so calls to different hosts don't mix
        /// sessions.
        /// </summary>
        protected static HttpClient _HttpClient = new HttpClient();

        /// <summary>
        /// True only when the exact lower-cased host has an entry set to true. Unlike the token and
        /// user lookups, there is no fallback to the short name before the first dot.
        /// </summary>
        internal static bool GetLocalTaskProcessing(string host)
        {
            return _CurrentLocalTaskProcessingSetting.ContainsKey(host.ToLower()) && _CurrentLocalTaskProcessingSetting[host.ToLower()];
        }

        /// <summary>
        /// Tries the lower-cased host first, then the part before the first dot. For example
        /// "srv01.corp.local" falls back to "srv01" if only the short name signed in. Returns null
        /// when neither matches, and a host without a dot goes straight to null.
        /// </summary>
        internal static string GetCurrentUser(string host)
        {
            if (_CurrentUsers.ContainsKey(host.ToLower()))
            {
                return _CurrentUsers[host.ToLower()];
            }
            else if (host.Contains("."))
            {
                //drop it
                string shortName = host.Substring(0, host.IndexOf(".")).ToLower();
                if (_CurrentUsers.ContainsKey(shortName))
                {
                    return _CurrentUsers[shortName];
                }
            }
            return null;
        }

        /// <summary>
        /// Starts true and is cleared by setupAnalytics on the first sign-in attempt. Shutdown
        /// therefore only calls shutdownAnalytics once a sign-in has been tried.
        /// </summary>
        private static bool _FirstTime = true;
        internal static void Shutdown()
        {
            if (!_FirstTime)
            {
                shutdownAnalytics();
            }
        }

        /// <summary>
        /// Host of the most recent fully completed sign-in, or null before any. Methods given a
        /// null server fall back to it.
        /// </summary>
        internal static string GetLastHost()
        {
            return _LastCentralServer;
        }

        /// <summary>
        /// Case-insensitive scan over the token keys. Only the presence of a key counts, not
        /// whether its token is empty.
        /// </summary>
        internal static bool IsServerSignedIn(string server)
        {
            foreach (var item in _CurrentTokens)
            {
                if (item.Key.ToUpper() == server.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        internal bool DoesModelExistOnHost(string server, string modelIdentifier)
        {
            // The SOAP header carries the stored user and token for this host, and the proxy
            // endpoint uses the host's recorded SSL setting.
            TaskServiceSoapClient proxy = ClientFactory.CreateTask(server, getSSL(server));
            return proxy.DoesModelExistInProject(
                ClientFactory.CreateTaskServiceHeader(GetCurrentUser(server), GetCurrentToken(server)),
                modelIdentifier
            );
        }

        /// <summary>
        /// Asks each signed-in host in dictionary order and stops at the first that reports the
        /// model. A host that throws is logged and skipped, so one unreachable server does not end
        /// the search. server is left as "" when no host has the model, and an empty or null
        /// modelId throws before any call.
        /// </summary>
        internal bool DoesModelExistOnAnyServers(string modelId, out string server)
        {
            if (string.IsNullOrEmpty(modelId))
            {
                throw new ArgumentException("Invalid ModelId");
            }

            server = "";
            foreach (var item in _CurrentTokens)
            {
                ExternalApp.Log("Checking on model: " + modelId + " on server: " + item.Key);
                try
                {
                    bool exists = DoesModelExistOnHost(item.Key, modelId);
                    if (exists)
                    {
                        server = item.Key;
                        return exists;
                    }
                }
                catch (Exception ex)
                {
                    ExternalApp.Log("Unable to check model existence on " + item.Key, ex);
                }
            }
            return false;
        }

        internal string GetProjectURL(string projectGuid, string server = null)
        {
            if (server == null)
            {
                server = GetLastHost();
            }
            string template = "http://";
            if (getSSL(server))
            {
                template = "https://";
            }
            template = template + server + "/CentralAdministrator/Project/Main/" + projectGuid;
            return template;
        }

        /// <summary>
        /// Same scheme and host rules as GetProjectURL, ending at "/CentralAdministrator/" so
        /// callers can append their own route.
        /// </summary>
        public string GetBaseURL(string server = null)
        {
            if (server == null)
            {
                server = GetLastHost();
            }
            string template = "http://";
            if (getSSL(server))
            {
                template = "https://";
            }
            template = template + server + "/CentralAdministrator/";
            return template;
        }

        /// <summary>
        /// SOAP call with the header built inline, including this machine's name alongside the
        /// stored user and token.
        /// </summary>
        internal IList<ClaritySOAP.TaskService.WebTaskSchedule> GetProjectModelTasks(string server, string modelIdentifier)
        {
            return ClientFactory.CreateTask(server, getSSL(server)).GetProjectModelTaskSchedules(
                  new ClaritySOAP.TaskService.ClarityServiceHeader() { UserName = GetCurrentUser(server), Token = GetCurrentToken(server), MachineName = Environment.MachineName },
                  modelIdentifier);
        }

        /// <summary>
        /// Each call trades the stored SOAP token for a fresh REST auth provider instead of using
        /// the _CurrentRESTTokens cache, then lists projects with it. A null host falls back to the
        /// last signed-in host and throws ArgumentException when there is none. An explicit empty
        /// host is not checked.
        /// </summary>
        internal IList<ClarityProject> GetAvailableProjects(string host = null)
        {
            if (host == null)
            {
                host = GetLastHost();
                if (string.IsNullOrEmpty(host))
                {
                    throw new ArgumentException("There is no host specified!");
                }
            }
            bool useSSL = getSSL(host);
            ExternalApp.Log("Getting Clarity List of Projects on " + host + "... ");
            Task<ClarityAuthProvider> authTask = ServiceFactory.AuthFromSecurityToken(host, useSSL, GetCurrentToken(host), GetCurrentUser(host));
            authTask.Wait(10000);
            var authProvider = authTask.Result;
            Task<List<ClarityProject>> task = ServiceFactory.CreateClarity(host, useSSL, authProvider).GetProjects();
            task.Wait(20000);
            return task.Result;
        }

        /// <summary>
        /// Uses the SSL setting recorded for the host. The overload below lets a caller choose SSL
        /// for a host that has no stored setting yet.
        /// </summary>
        internal ManifestModel GetClarityManifest(string host)
        {
            return GetClarityManifest(host, getSSL(host));
        }

        internal ManifestModel GetClarityManifest(string host, bool useSSL)
        {
            // The basic client is created without any token or user, so this call needs no
            // session.
            Task<ManifestModel> task = ServiceFactory.CreateBasicClarity(host, useSSL).GetManifest();
            task.Wait();
            return task.Result;
        }

        internal List<LaunchableTaskTargetModel> GetTaskTargets(string host, int taskId)
        {
            // Also goes through the unauthenticated basic client, blocking until the target list
            // arrives.
            Task<List<LaunchableTaskTargetModel>> task = ServiceFactory.CreateBasicClarity(host, getSSL(host)).GetTaskTargets(taskId);
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Opens the task status page with shell execution, so the operating system hands the URL
        /// to the default browser. A URL cannot start as a process without UseShellExecute set.
        /// </summary>
        internal void LaunchTaskHostLocation(string host, int taskId)
        {
            string ssl = (getSSL(host) ? "s" : "");
            string url = "http" + ssl + "://" + host + "/CentralAdministrator/Task/Status/" + taskId.ToString();
            var command = new Process();
            command.StartInfo.UseShellExecute = true;
            command.StartInfo.FileName = url;
            command.Start();
        }

        /// <summary>
        /// GET of the launchable tasks for a model. Success deserializes the JSON list, a 404 is
        /// treated as "no tasks" and returns null, and any other failure logs the response body and
        /// throws it as the exception message.
        /// </summary>
        internal List<LaunchableTask> GetProjectModelTasksViaHttp(string host, string modelIdentifier)
        {
            //CAIssue: because we are hitting a direct service route here, we need to manually encode the project identifier
            string url = "http" + (getSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/REST/LaunchableTask?projectIdentifier=" + HttpUtility.UrlEncode(modelIdentifier);
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            // Session headers expected by the REST routes. Token and UserName come from the
            // per-host dictionaries and may be null if the host never signed in.
            request.Headers.Add("Token", GetCurrentToken(host));
            request.Headers.Add("UserName", GetCurrentUser(host));
            request.Headers.Add("MachineName", Environment.MachineName);
            // Reading Result blocks the calling thread until the response arrives. A transport
            // failure surfaces here as an exception rather than as a status code.
            var task = _HttpClient.SendAsync(request);
            ExternalApp.Log("Getting model tasks: " + task.Result.StatusCode.ToString());
            if (!task.Result.IsSuccessStatusCode)
            {
                if (task.Result.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // no tasks?
                    return null;
                }
                else
                {
                    var task2 = task.Result.Content.ReadAsStringAsync();
                    task2.Wait();
                    ExternalApp.Log(task2.Result);
                    throw new Exception(task2.Result);
                }
            }
            var task3 = task.Result.Content.ReadAsStringAsync();
            task3.Wait();
            var responseContent = JsonConvert.DeserializeObject<List<LaunchableTask>>(task3.Result);
            return responseContent;
        }

        /// <summary>
        /// Same request and error pattern as GetProjectModelTasksViaHttp, for a single task
        /// addressed by id. A 404 returns null.
        /// </summary>
        internal Clarity.DistributedTasks.TaskService.WebTask GetTaskViaHttp(string host, int id)
        {
            string url = "http" + (getSSL(host) ? "s" : "") + "://" + host + $"/CentralServerWebServices/REST/Task/{id}";
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add("Token", GetCurrentToken(host));
            request.Headers.Add("UserName", GetCurrentUser(host));
            request.Headers.Add("MachineName", Environment.MachineName);
            var task = _HttpClient.SendAsync(request);
            ExternalApp.Log("Getting model tasks: " + task.Result.StatusCode.ToString());
            if (!task.Result.IsSuccessStatusCode)
            {
                if (task.Result.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // no tasks?
                    return null;
                }
                else
                {
                    var task2 = task.Result.Content.ReadAsStringAsync();
                    task2.Wait();
                    ExternalApp.Log(task2.Result);
                    throw new Exception(task2.Result);
                }
            }
            var task3 = task.Result.Content.ReadAsStringAsync();
            task3.Wait();
            var responseContent = JsonConvert.DeserializeObject<Clarity.DistributedTasks.TaskService.WebTask>(task3.Result);
            return responseContent;
        }

        /// <summary>
        /// Fetches a task schedule's parameters. Unlike the two GETs above, there is no 404 case,
        /// so every non-success status, including 404, throws with the response body.
        /// </summary>
        internal List<LaunchableTaskParameter> GetTaskParametersViaHttp(string host, int taskScheduleId)
        {
            string url = $"http" + (getSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/REST/LaunchableTask/" + taskScheduleId.ToString() + "/parameters";
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add("Token", GetCurrentToken(host));
            request.Headers.Add("UserName", GetCurrentUser(host));
            request.Headers.Add("MachineName", Environment.MachineName);
            var task = _HttpClient.SendAsync(request);
            ExternalApp.Log("Getting model tasks: " + task.Result.StatusCode.ToString());
            if (!task.Result.IsSuccessStatusCode)
            {
                var task2 = task.Result.Content.ReadAsStringAsync();
                task2.Wait();
                ExternalApp.Log(task2.Result);
                throw new Exception(task2.Result);
            }
            var task3 = task.Result.Content.ReadAsStringAsync();
            task3.Wait();
            var responseContent = JsonConvert.DeserializeObject<List<LaunchableTaskParameter>>(task3.Result);
            return responseContent;
        }

        /// <summary>
        /// Called by both launch methods when currentModelOnly is true. Without an override, those
        /// launches throw NotImplementedException.
        /// </summary>
        internal virtual string GetCurrrentModelNameForTask()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Called during password sign-in to fill the user's RevitUserName. The
        /// NotImplementedException thrown here is caught and only logged by that sign-in step.
        /// </summary>
        internal virtual string GetCurrentAutodeskUserId()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hook run by both sign-in paths after the token, user and SSL setting are recorded, so an
        /// override can already call the host.
        /// </summary>
        internal virtual void CheckOnSpaceProgramming(string host) { }

        /// <summary>
        /// Hook run by password sign-in only when the server is classified as ClaritySecurity, and
        /// by SSO sign-in every time.
        /// </summary>
        internal virtual void SetupReplacementCommands() { }

        /// <summary>
        /// POSTs to the launchAndClaim route and returns the integer list the server sends back.
        /// With currentModelOnly, the body carries the model name exactly as returned (not trimmed
        /// to a file name), the overrides and this machine's name. Otherwise it carries only the
        /// parameter overrides.
        /// </summary>
        internal IList<int> LaunchTaskAndClaimViaHttp(string host, LaunchableTask task, bool currentModelOnly, Dictionary<string, string> body)
        {
            string url = "http" + (getSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/REST/Task/" + task.Id.ToString() + "/launchAndClaim";
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Add("Token", GetCurrentToken(host));
            request.Headers.Add("UserName", GetCurrentUser(host));
            request.Headers.Add("MachineName", Environment.MachineName);
            if (currentModelOnly)
            {
                string modelId = GetCurrrentModelNameForTask();
                request.Content = new StringContent(JsonConvert.SerializeObject(
                    new CreateLaunchableTaskModel
                    {
                        SpecifiedModel = modelId, TaskParameterOverrides = body, LocalMachineName = Environment.MachineName
                    }), System.Text.Encoding.UTF8, "application/json");
            }
            else
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(
                    new CreateLaunchableTaskModel
                    {
                        TaskParameterOverrides = body
                    }), System.Text.Encoding.UTF8, "application/json");
            }
            var response = _HttpClient.SendAsync(request);
            // Any non-success status logs the body and throws it, so callers see the server's
            // error text as the exception message.
            ExternalApp.Log("Getting model tasks: " + response.Result.StatusCode.ToString());
            if (!response.Result.IsSuccessStatusCode)
            {
                var r = response.Result.Content.ReadAsStringAsync();
                r.Wait();
                ExternalApp.Log(r.Result);
                throw new Exception(r.Result);
            }
            var task3 = response.Result.Content.ReadAsStringAsync();
            task3.Wait();
            return JsonConvert.DeserializeObject<List<int>>(task3.Result);

        }

        /// <summary>
        /// POSTs to the task route and returns the single integer the server replies with. With
        /// currentModelOnly, the body names the current model and the overrides, and taskTargets is
        /// not sent. Otherwise it sends the parameter overrides and the target overrides.
        /// </summary>
        internal int LaunchTaskViaHttp(string host, LaunchableTask task, bool currentModelOnly, Dictionary<string, string> body, List<string> taskTargets)
        {
            string url = "http" + (getSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/REST/Task/" + task.Id.ToString();
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Add("Token", GetCurrentToken(host));
            request.Headers.Add("UserName", GetCurrentUser(host));
            request.Headers.Add("MachineName", Environment.MachineName);
            if (currentModelOnly)
            {
                string modelId = GetCurrrentModelNameForTask();
                // the model name may be a path; only the file name is sent
                modelId = Path.GetFileName(modelId);
                request.Content = new StringContent(JsonConvert.SerializeObject(
                    new CreateLaunchableTaskModel
                    {
                        SpecifiedModel = modelId,
                        TaskParameterOverrides = body
                    }), System.Text.Encoding.UTF8, "application/json");
            }
            else
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(
                    new CreateLaunchableTaskModel
                    {
                        TaskParameterOverrides = body, TaskTargetOverrides = taskTargets
                    }), System.Text.Encoding.UTF8, "application/json");
            }
            var task2 = _HttpClient.SendAsync(request);
            // Same failure handling as the launch-and-claim call: log the body, then throw with
            // it.
            ExternalApp.Log("Getting model tasks: " + task2.Result.StatusCode.ToString());
            if (!task2.Result.IsSuccessStatusCode)
            {
                var r = task2.Result.Content.ReadAsStringAsync();
                r.Wait();
                ExternalApp.Log(r.Result);
                throw new Exception(r.Result);
            }
            var task3 = task2.Result.Content.ReadAsStringAsync();
            task3.Wait();
            return JsonConvert.DeserializeObject<int>(task3.Result);

        }

        /// <summary>
        /// Receives status text, messages and the detected server flavour. It is set through
        /// SetView and may be null, which the status and flavour updates on the main path check
        /// for.
        /// </summary>
        protected IClientView _view;
        internal void SetView(IClientView view)
        {
            _view = view;
        }

        /// <summary>
        /// Set from the manifest's license type during password sign-in and passed to
        /// EncryptionHelper.SetForceFIPS before the password is encrypted. It resets to false
        /// whenever the manifest cannot be read.
        /// </summary>
        public bool FIPSEnabled = false;
        /// <summary>
        /// Identifier passed to GetSAMLResponse so the security service returns the SAML result for
        /// this sign-in.
        /// </summary>
        protected static string _SSOGuid;
        protected static string _LastCentralServer;
        /// <summary>
        /// Password sign-in. It resolves the host by DNS, clears the old session values, reads the
        /// manifest anonymously to learn the FIPS mode, then encrypts the password and signs in.
        /// After that it records the token, user and SSL setting, persists user data, classifies
        /// the server flavour, runs the hooks, and sets the last host. A minimum-client-version
        /// check runs last. An unreachable endpoint shows a message and returns normally, while
        /// other failures are rethrown.
        /// </summary>
        public void ClaritySignIn(string host, string userid, string password, bool rememberMe, bool secure)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ApplicationException("The server must be set in advance!");
            }
            if (_view != null)
            {
                _view.ShowStatus("Signing in to Clarity Server: " + host + (secure ? " (secure)" : ""));
            }

            // Only the first sign-in in the process runs setupAnalytics, which clears _FirstTime.
            if (_FirstTime)
            {
                setupAnalytics();
            }

            // Collects diagnostic text about the host (DNS name, addresses, errors) that is shown
            // in the view if sign-in fails.
            string ipname = "Clarity Server: " + host + Environment.NewLine;
            try
            {
                // With throwOnError true, a DNS failure aborts sign-in here before any service is
                // contacted.
                getIPNameInfo(host, ref ipname, true);
            }
            catch (Exception e)
            {
                if (_view != null)
                {
                    _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                }
                throw new ApplicationException("Unable to resolve Clarity host: " + host + Environment.NewLine + "Error: " + e.Message);
            }

            // Blanks any previous token and user for this host before trying, so a failed attempt
            // does not leave the old session's credentials in use.
            string host2 = host.ToLower();
            if (_CurrentTokens.ContainsKey(host2))
            {
                _CurrentTokens[host2] = string.Empty;
            }
            if (_CurrentUsers.ContainsKey(host2))
            {
                _CurrentUsers[host2] = string.Empty;
            }

            //client could have passed the stored-password marker... if so, check it.
            if (password == "STOREDPASSWORD")
            {
                string storedUser;
                string storedPassword;
                bool secure2;
                bool sso;
                if (readFromStoredSignInData(host, out storedUser, out storedPassword, out secure2, out sso))
                {
                    if (storedUser.ToUpper() == userid.ToUpper())
                    {
                        password = storedPassword;
                    }
                }
            }

            var client = ClientFactory.CreateClarityAdmin(host, secure);


            CentralServerManifest manifest = null;
            try
            {
                // Raised for the whole sign-in. It is removed in the finally block of the later
                // sign-in try, so it clears even when that block fails.
                ExternalApp.SetFlag("DURING_SIGNIN");

                // The manifest is requested with an empty token because the FIPS mode it reveals
                // must be known before the password can be encrypted.
                manifest = client.GetCentralServerManifest(new ClaritySOAP.ClarityAdminService.ClarityServiceHeader()
                {
                    UserName = userid,
                    MachineName = Environment.MachineName,
                    Token = string.Empty
                });

                if (manifest == null)
                {
                    throw new ApplicationException("The Clarity Server did not return a manifest!");
                }

                AuthorizationCode = manifest.AuthorizationCode;

                // For example, a license type of "Standard-FIPS" enables FIPS, because the test is
                // a case-insensitive substring match.
                if (manifest.LicenseType.ToUpper().Contains("FIPS"))
                {
                    FIPSEnabled = true;
                }
            }
            catch
            {
                FIPSEnabled = false;
            }

            string token = string.Empty;

            try
            {
                var securityService = ClientFactory.CreateSecurity(host, secure);
                // Call WCF service to try to sign in
                EncryptionHelper.SetForceFIPS(FIPSEnabled);
                string encPassword = EncryptionHelper.Encrypt(password, KEYTRANSMIT, true);

                try
                {
                    token = securityService.ClaritySignIn(userid, encPassword, Environment.MachineName);
                    // An empty token is handled the same way as wrong credentials.
                    if (string.IsNullOrEmpty(token))
                    {
                        throw new SecurityException("Problem with UserID/Password");
                    }
                }
                catch (FaultException ex)
                {
                    // Fault messages are matched by upper-cased substrings and turned into
                    // SecurityExceptions with user-facing text. Any other fault is rethrown and
                    // reaches the general catch below, which logs it, updates the view and
                    // rethrows.
                    if (ex.Message.ToUpper().Contains("UNABLE TO LOCATE") ||
                        ex.Message.ToUpper().Contains("THE PASSWORD YOU PROVIDED") ||
                        ex.Message.ToUpper().Contains("UNABLE TO FIND THE SELECTED"))
                    {
                        ExternalApp.Log("Clarity SignIn Issue", ex);
                        throw new SecurityException("Problem with UserID/Password");
                    }
                    else if (ex.Message.ToUpper().Contains("THE SPECIFIED USER ACCOUNT IS DISABLED"))
                    {
                        ExternalApp.Log("Clarity SignIn Issue", ex);
                        throw new SecurityException("Your user account has been disabled due to multiple unsuccessful login attempts. Please contact your administrator");
                    }
                    else
                    {
                        throw;
                    }
                }

                // Session values are recorded only after a non-empty token is in hand.
                if (_CurrentTokens.ContainsKey(host2))
                {
                    _CurrentTokens[host2] = token;
                }
                else
                {
                    _CurrentTokens.Add(host2, token);
                }

                if (_CurrentUsers.ContainsKey(host2))
                {
                    _CurrentUsers[host2] = userid;
                }
                else
                {
                    _CurrentUsers.Add(host2, userid);
                }

                if (_CurrentSSLSetting.ContainsKey(host2))
                {
                    _CurrentSSLSetting[host2] = secure;
                }
                else
                {
                    _CurrentSSLSetting.Add(host2, secure);
                }

                if (rememberMe)
                {
                    // Stores the plain password, which was already replaced by the decrypted
                    // stored one when the marker was passed. storeSignInData encrypts it with the
                    // store key.
                    storeSignInData(host, userid, password, secure, false);
                }
                // Runs on every successful sign-in, whether or not rememberMe is set.
                storeUserData(userid);


                // Keeps the detected flavour so the replacement-command decision below can use it,
                // even when no view is set.
                ServerSoftwareEnum flav = ServerSoftwareEnum.Unknown;
                try
                {
                    if (manifest == null)
                    {
                        throw new ApplicationException("The Clarity Server did not return a manifest!");
                    }

                    if (_view != null)
                    {
                        string license = manifest.LicenseType.ToUpper();
                        // Version.Parse throws on a malformed version string, and the catch below
                        // reports the flavour as Unknown.
                        Version v = Version.Parse(manifest.ClarityVersion);
                        // Branches are tested in order. For example, "HOST" with version 19.2
                        // gives Clarity, "HOST" with 18.5 gives ClaritySecurity, and any license
                        // containing "WORKSHARE" gives Clarity even if it also contains "ODP" or
                        // "SECURITY".
                        if (license.Contains("WORKSHARE") ||
                            (license.Contains("HOST") && v.Major >= 19))
                        {
                            flav = ServerSoftwareEnum.Clarity;
                            _view.SetSoftware(ServerSoftwareEnum.Clarity,
                                    "Server Version: " + manifest.ClarityVersion);
                        }
                        else if (license.Contains("ODP"))
                        {
                            flav = ServerSoftwareEnum.ClarityODP;
                            _view.SetSoftware(ServerSoftwareEnum.ClarityODP,
                                "Server Version: " + manifest.ClarityVersion);
                        }
                        else if ((license.Contains("HOST") && v.Major <= 18) ||
                            license.Contains("SECURITY"))
                        {
                            flav = ServerSoftwareEnum.ClaritySecurity;
                            _view.SetSoftware(ServerSoftwareEnum.ClaritySecurity,
                               "Server Version: " + manifest.ClarityVersion);
                        }
                        else
                        {
                            _view.SetSoftware(ServerSoftwareEnum.Unknown,
                                "Server Version: " + manifest.LicenseType + "/" + manifest.ClarityVersion);
                        }
                    }
                }
                catch
                {
                    _view.SetSoftware(ServerSoftwareEnum.Unknown,
                        "Unable to determine Clarity Version/Flavor");
                }

                try
                {
                    // Sends the signed-in user's id from GetCurrentAutodeskUserId together with
                    // the new token. Any failure, including the base class's
                    // NotImplementedException, is only logged.
                    client.UpdateUser(new ClaritySOAP.ClarityAdminService.ClarityServiceHeader()
                    {
                        UserName = userid,
                        MachineName = Environment.MachineName,
                        Token = token
                    },
                    new WebUser()
                    {
                        RevitUserName = GetCurrentAutodeskUserId()
                    });
                }
                catch (Exception ex)
                {
                    ExternalApp.Log("Issue trying to update user's Autodesk userId", ex);
                }

                //check on space programming
                CheckOnSpaceProgramming(host);

                // Recorded per host so GetLocalTaskProcessing can answer without contacting the
                // server.
                bool local = checkOnLocalProcessing(host);
                if (_CurrentLocalTaskProcessingSetting.ContainsKey(host2))
                {
                    _CurrentLocalTaskProcessingSetting[host2] = local;
                }
                else
                {
                    _CurrentLocalTaskProcessingSetting.Add(host2, local);
                }
                ExternalApp.Log("Local Task Processing: " + (local ? "ON" : "OFF"));


                if (_view != null)
                {
                    _view.ShowStatus("Clarity Server: Sign in completed");
                }

                // The last host is set only after every earlier step succeeded, so methods that
                // default to GetLastHost target a completed session.
                _LastCentralServer = host;

                // In the password path, replacement commands are set up only for the
                // ClaritySecurity flavour.
                if (flav == ServerSoftwareEnum.ClaritySecurity)
                {
                    ExternalApp.Log("Setting up replacement commands because we're in ClaritySecurity");
                    SetupReplacementCommands();
                }

            }
            catch (EndpointNotFoundException ex)
            {
                ipname += "Clarity Endpoint Not Found: " + ex.Message + Environment.NewLine;

                if (secure)
                {
                    ipname += "Perhaps the server is not configured for SSL connection?" + Environment.NewLine;
                }

                _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                _view.ShowMessage(ipname, true);
                return;
            }
            catch (Exception ex)
            {
                ipname += "Exception: " + ex.GetType().Name + ": " + ex.Message + Environment.NewLine;
                ExternalApp.Log("Exception during connection to Clarity.", ex);
                _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                throw;
            }
            finally
            {
                ExternalApp.RemoveFlag("DURING_SIGNIN");
            }

          
            bool goodVersion = true;
            try
            {
                string minimumClientVersionString = client.GetMinimumClientVersion();
                Version minimumClientVersion = null;
                if (Version.TryParse(minimumClientVersionString, out minimumClientVersion))
                {
                    Version currentAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                    if (currentAssemblyVersion < minimumClientVersion)
                    {
                        string failureMessage = "The Clarity Host '" + host + "' requires a higher version of the Clarity Client Software." + Environment.NewLine +
                            "  Your version:     " + currentAssemblyVersion + Environment.NewLine +
                            "  Minimum version:  " + minimumClientVersion + Environment.NewLine + Environment.NewLine +
                            "Please contact the host administrator to receive the required version!";
                        _view.ShowMessage(failureMessage, true);
                        _view.ShowStatus("Insufficient Clarity Client Version!");
                        ExternalApp.Log(failureMessage);
                        goodVersion = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Exception during check of minimum client version.", ex);
            }

            if (!goodVersion)
            {
                throw new ApplicationException("Insufficient Clarity Version according to host.");
            }
        }

        /// <summary>
        /// SSO sign-in. It follows the same steps as password sign-in, but the token and user id
        /// come from the SAML response for _SSOGuid, and the manifest is fetched afterwards using
        /// that token. A service fault is shown in the view without throwing, and execution still
        /// runs the version check. An unreachable endpoint returns early, and replacement commands
        /// are always set up.
        /// </summary>
        public void ClaritySSOSignIn(string host, bool secure, bool rememberMe)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ApplicationException("The server must be set in advance!");
            }
            if (_view != null)
            {
                _view.ShowStatus("Signing in (SSO) to Clarity Server: " + host + (secure ? " (secure)" : ""));
            }

            if (_FirstTime)
            {
                setupAnalytics();
            }

            string ipname = "Clarity Server: " + host + Environment.NewLine;
            try
            {
                getIPNameInfo(host, ref ipname, true);
            }
            catch (Exception e)
            {
                if (_view != null)
                {
                    _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                }
                throw new ApplicationException("Unable to resolve Clarity host: " + host + Environment.NewLine + "Error: " + e.Message);
            }

            string host2 = host.ToLower();
            if (_CurrentTokens.ContainsKey(host2))
            {
                _CurrentTokens[host2] = string.Empty;
            }
            if (_CurrentUsers.ContainsKey(host2))
            {
                _CurrentUsers[host2] = string.Empty;
            }
            // Clears the local-processing flag too, so a failed SSO attempt leaves local
            // processing off for this host.
            if (_CurrentLocalTaskProcessingSetting.ContainsKey(host2))
            {
                _CurrentLocalTaskProcessingSetting[host2] = false;
            }
            string token = "";
            string user = "";

            var adminService = ClientFactory.CreateClarityAdmin(host, secure);
            var securityService = ClientFactory.CreateSecurity(host, secure);

            try
            {
                // The security service returns the token and user id for this machine's SSO
                // session. A null response or empty token is treated as failed authentication.
                SAMLAuthenticatedUser rsp = securityService.GetSAMLResponse(_SSOGuid, Environment.MachineName);

                if (rsp == null)
                {
                    throw new SecurityException("Problem with SSO/SAML Authentcation Response");
                }
                else
                {
                    token = rsp.AuthenticationToken;
                    user = rsp.UserId;
                }

                if (string.IsNullOrEmpty(token))
                {
                    throw new SecurityException("Problem with SSO/SAML Authentication");
                }

                if (_CurrentTokens.ContainsKey(host2))
                {
                    _CurrentTokens[host2] = token;
                }
                else
                {
                    _CurrentTokens.Add(host2, token);
                }

                if (_CurrentUsers.ContainsKey(host2))
                {
                    _CurrentUsers[host2] = user;
                }
                else
                {
                    _CurrentUsers.Add(host2, user);
                }

                if (_CurrentSSLSetting.ContainsKey(host2))
                {
                    _CurrentSSLSetting[host2] = secure;
                }
                else
                {
                    _CurrentSSLSetting.Add(host2, secure);
                }

                if (rememberMe)
                {
                    // Stores a fixed placeholder in place of a password and marks the entry as
                    // SSO. AutoLogin then takes the SSO path and never uses the password field.
                    storeSignInData(host, user, "NOPASSWORD-SSO", secure, true);
                }
                storeUserData(user);

                try
                {
                    // The manifest is fetched after sign-in using the new token. Any failure,
                    // including a malformed version, only reports the flavour as Unknown.
                    CentralServerManifest manifest = adminService.GetCentralServerManifest(new ClaritySOAP.ClarityAdminService.ClarityServiceHeader()
                    {
                        UserName = user,
                        MachineName = Environment.MachineName,
                        Token = token
                    });

                    if (manifest == null)
                    {
                        throw new ApplicationException("The Clarity Server did not return a manifest!");
                    }

                    AuthorizationCode = manifest.AuthorizationCode;

                    if (_view != null)
                    {
                        string license = manifest.LicenseType.ToUpper();
                        Version v = Version.Parse(manifest.ClarityVersion);
                        if (license.Contains("WORKSHARE") ||
                            (license.Contains("HOST") && v.Major >= 19))
                        {
                            _view.SetSoftware(ServerSoftwareEnum.Clarity,
                                    "Server Version: " + manifest.ClarityVersion);
                        }
                        else if (license.Contains("ODP"))
                        {
                            _view.SetSoftware(ServerSoftwareEnum.ClarityODP,
                                "Server Version: " + manifest.ClarityVersion);
                        }
                        else if ((license.Contains("HOST") && v.Major <= 18) ||
                            license.Contains("SECURITY"))
                        {
                            _view.SetSoftware(ServerSoftwareEnum.ClaritySecurity,
                                "Server Version: " + manifest.ClarityVersion);
                        }
                        else
                        {
                            _view.SetSoftware(ServerSoftwareEnum.Unknown,
                                "Server Version: " + manifest.LicenseType + "/" + manifest.ClarityVersion);
                        }
                    }
                }
                catch
                {
                    _view.SetSoftware(ServerSoftwareEnum.Unknown,
                        "Unable to determine Clarity Version/Flavor");
                }

                //check on space programming
                CheckOnSpaceProgramming(host);

                bool local = checkOnLocalProcessing(host);
                if (_CurrentLocalTaskProcessingSetting.ContainsKey(host2))
                {
                    _CurrentLocalTaskProcessingSetting[host2] = local;
                }
                else
                {
                    _CurrentLocalTaskProcessingSetting.Add(host2, local);
                }
                ExternalApp.Log("Local Task Processing: " + (local ? "ON" : "OFF"));


                if (_view != null)
                {
                    _view.ShowStatus("Clarity Server: Sign in completed");
                }

                _LastCentralServer = host;

                // Unlike the password path, replacement commands are set up here regardless of the
                // detected flavour.
                SetupReplacementCommands();
            }
            catch (FaultException ex)
            {
                ipname += "Clarity SSO Failure: " + ex.Message + Environment.NewLine;
                _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                _view.ShowMessage(ipname, true);
            }
            catch (EndpointNotFoundException ex)
            {
                ipname += "Clarity Endpoint Not Found: " + ex.Message + Environment.NewLine;

                if (secure)
                {
                    ipname += "Perhaps the server is not configured for SSL connection?" + Environment.NewLine;
                }

                _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                _view.ShowMessage(ipname, true);
                return;
            }
            catch (Exception ex)
            {
                ipname += "Exception: " + ex.GetType().Name + ": " + ex.Message + Environment.NewLine;
                ExternalApp.Log("Exception during connection to Clarity.", ex);
                _view.SetSoftware(ServerSoftwareEnum.Unknown, ipname);
                throw;
            }

            //check for a minimum client version
            bool goodVersion = true;
            try
            {
                string minimumClientVersionString = adminService.GetMinimumClientVersion();
                System.Version minimumClientVersion = null;
                if (System.Version.TryParse(minimumClientVersionString, out minimumClientVersion))
                {
                    System.Version currentAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                    if (currentAssemblyVersion < minimumClientVersion)
                    {
                        string failureMessage = "The Clarity Host '" + host + "' requires a higher version of the Clarity Client Software." + Environment.NewLine +
                             "  Your version:     " + currentAssemblyVersion + Environment.NewLine +
                             "  Minimum version:  " + minimumClientVersion + Environment.NewLine + Environment.NewLine +
                             "Please contact the host administrator to receive the required version!";
                        _view.ShowMessage(failureMessage, true);
                        _view.ShowStatus("Insufficient Clarity Client Version!");
                        ExternalApp.Log(failureMessage);
                        goodVersion = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Exception during check of minimum client version.", ex);
            }

            if (!goodVersion)
            {
                throw new ApplicationException("Insufficient Clarity Version according to host.");
            }
        }

        /// <summary>
        /// Sends a model-time bundle to the last signed-in host, or to the configured metrics
        /// server when there is none, without any session headers. A rejected request writes the
        /// bundle to the disk cache. A successful send of a bundle that came from the cache deletes
        /// its file.
        /// </summary>
        protected static void sendTimesViaHttp(ModelTimeDTOBundle times)
        {
            var settings = ExternalApp.GetClaritySettings();
            string host = GetLastHost();
            if (string.IsNullOrEmpty(host))
            {
                host = settings.DefaultServerForMetrics;
            }
            if (string.IsNullOrEmpty(host))
            {
                ExternalApp.Log("There is no Clarity Server setup to receive Time Info.");
                return;
            }

            string url = "http" + (getSSL(host) ? "s" : "") + "://" + host + "/CentralServerWebServices/REST/ModelTime";
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            string json = JsonConvert.SerializeObject(times);
            // No media type is given, so the content goes as text/plain, unlike the launch calls,
            // which set application/json.
            request.Content = new StringContent(json);
            ExternalApp.Log("Sending ModelTime Info to: " + request.RequestUri?.ToString());
            var task = _HttpClient.SendAsync(request);
            ExternalApp.Log("ModelTime Info Report: " + task.Result.StatusCode.ToString());
            if (!task.Result.IsSuccessStatusCode)
            {
                var task2 = task.Result.Content.ReadAsStringAsync();
                task2.Wait();
                ExternalApp.Log(task2.Result);

                // serializeModelTime skips bundles that already have a Filename, so resending a
                // cached bundle that fails again does not create a second copy.
                serializeModelTime(times);
            }
            else
            {
                if (!string.IsNullOrEmpty(times.Filename))
                {
                    DeleteExistingFile(times.Filename);
                }
            }
        }

        /// <summary>
        /// Signs in again to every host in the password store, passing rememberMe false so the
        /// store is not rewritten. A failing host is logged and skipped, and errors reading the
        /// store are logged instead of being thrown.
        /// </summary>
        public void AutoLogin()
        {
            try
            {
                ExternalApp.Log("Starting Clarity AutoLogin process...");

                IList<string> hosts = readStoredHostsWithPassword();

                if (hosts == null || hosts.Count == 0)
                {
                    ExternalApp.Log("No hosts to login to...");
                    return;
                }

                foreach (var host in hosts)
                {
                    string user;
                    string password;
                    bool secure = false;
                    bool sso = false;
                    // Looks the host up again to get its user, decrypted password and flags. When
                    // several lines name the same host, the first one is used.
                    if (readFromStoredSignInData(host, out user, out password, out secure, out sso))
                    {
                        ExternalApp.Log("  Attempting AutoLogin to " + host);
                        try
                        {
                            if (sso)
                            {
                                ExternalApp.Log("(AutoLogin with SSO to Clarity...");
                                ClaritySSOSignIn(host, secure, false);
                            }
                            else
                            {
                                ClaritySignIn(host, user, password, false, secure);
                            }
                            ExternalApp.Log("  Login to " + host + " Successful!");
                            // make sure this is in the list
                            ExternalApp.AddConnection(host, user);
                        }
                        catch (Exception ex)
                        {
                            ExternalApp.Log("  Error attempting to Auto-Login to " + host + ": " + ex.GetType().Name + ": " + ex.Message);
                            continue;
                        }
                    }
                }

                ExternalApp.Log("Clarity AutoLogin Completed.");
            }
            catch (Exception ex)
            {
                ExternalApp.Log("An exception was encountered attempting to Auto-Login", ex);
            }
        }

        /// <summary>
        /// Writes one object as XML into a new GUID-named .txt file in dir, creating the folder if
        /// needed. Once the folder holds more than 500 files, nothing more is written. Every
        /// failure is logged or swallowed, so callers never see an exception.
        /// </summary>
        protected static void serializeObject(string dir, object objectToSerialize, Type objectType)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                string[] existing = Directory.GetFiles(dir);
                if (existing != null && existing.Length > 500)
                {
                    ExternalApp.Log("There are already " + existing.Length.ToString() +
                        " cached files in folder: " + dir + " no more will be written until they are cleared...");
                    return;
                }

                XmlSerializer serializer = new XmlSerializer(objectType);
                try
                {
                    // A new GUID per file means entries never overwrite each other, and the .txt
                    // extension is what the reader methods search for.
                    string newFile = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "") + ".txt";
                    using (TextWriter writer = new StreamWriter(Path.Combine(dir, newFile)))
                    {
                        serializer.Serialize(writer, objectToSerialize);
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    ExternalApp.Log("Error Serializing Disconnected Entry " + objectType.ToString() +
                        " Serial Error: " + ex.GetType().Name + ": " + ex.Message);
                }
            }
            catch { }
        }

        protected static void serializeModelTime(ModelTimeDTOBundle modelTimeDTO)
        {
            // Null bundles are ignored. A bundle with Filename set was loaded from the cache and
            // still has its file, so it is not written again.
            if (modelTimeDTO == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(modelTimeDTO.Filename))
            {
                return;
            }
            // The writer and readAnyExistingModelTimes must build the same folder path, or cached
            // bundles would never be found.
            string rootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VelbeDor Technologies",
                        "Clarity",
                        "CachedData",
                        "ModelTime");

            serializeObject(rootDir, modelTimeDTO, typeof(ModelTimeDTOBundle));
        }

        /// <summary>
        /// Loads cached model-time bundles into _ExistingModelTimeToSend. If the folder holds more
        /// than 500 files, nothing is loaded. Each file that parses and is at most 14 days old is
        /// added with its Filename set. Older ones are deleted, and files that fail to read are
        /// left in place.
        /// </summary>
        protected static void readAnyExistingModelTimes()
        {
            string rootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                       "VelbeDor Technologies",
                       "Clarity",
                       "CachedData",
                       "ModelTime");
            if (!Directory.Exists(rootDir)) { return; }

            try
            {
                string[] existing = Directory.GetFiles(rootDir, "*.txt");
                if (existing == null || existing.Length == 0) { return; }

                if (existing.Length > 500)
                {
                    ExternalApp.Log("There were " + existing.Length.ToString() + " cached error files in the cache folder: " + rootDir + " --- too many... ignoring!");
                    return;
                }

                var serializer = new XmlSerializer(typeof(ModelTimeDTOBundle));
                foreach (var fileName in existing)
                {
                    try
                    {
                        using (TextReader tr = new StreamReader(fileName))
                        {
                            ModelTimeDTOBundle mtsb = serializer.Deserialize(tr) as ModelTimeDTOBundle;
                            if (mtsb != null)
                            {
                                // Age is measured from the file's creation time. For example, a
                                // file created 15 days ago gives a TotalDays above 14 and is
                                // deleted.
                                DateTime fileInfo = File.GetCreationTime(fileName);
                                if ((DateTime.Now - fileInfo).TotalDays > 14)
                                {
                                    ExternalApp.Log("Old Client Model Time " + fileInfo.ToString() + " - letting it go...");
                                    // The reader is closed first because the open stream still
                                    // holds the file, which would make File.Delete fail.
                                    tr.Close();
                                    File.Delete(fileName);
                                    continue;
                                }
                                mtsb.Filename = fileName;
                                _ExistingModelTimeToSend.Add(mtsb);
                            }
                        }
                    }
                    catch { }
                }

            }
            catch { }
        }

        /// <summary>
        /// Same rules as serializeModelTime: null is ignored, and a record with Filename set
        /// already lives on disk.
        /// </summary>
        protected static void serializeCadInfo(CADInfo CADInfo)
        {
            if (CADInfo == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(CADInfo.Filename))
            {
                return;
            }
            string rootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VelbeDor Technologies",
                        "Clarity",
                        "CachedData",
                        "CADInfo");

            serializeObject(rootDir, CADInfo, typeof(CADInfo));
        }

        /// <summary>
        /// Same loading rules as readAnyExistingModelTimes, applied to the CADInfo cache folder and
        /// _ExistingCADInfoToSend.
        /// </summary>
        protected static void readAnyExistingCADInfos()
        {
            string rootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                       "VelbeDor Technologies",
                       "Clarity",
                       "CachedData",
                       "CADInfo");
            if (!Directory.Exists(rootDir)) { return; }

            try
            {
                string[] existing = Directory.GetFiles(rootDir, "*.txt");
                if (existing == null || existing.Length == 0) { return; }

                if (existing.Length > 500)
                {
                    ExternalApp.Log("There were " + existing.Length.ToString() + " cached error files in the cache folder: " + rootDir + " --- too many... ignoring!");
                    return;
                }

                var serializer = new XmlSerializer(typeof(CADInfo));
                foreach (var fileName in existing)
                {
                    try
                    {
                        using (TextReader tr = new StreamReader(fileName))
                        {
                            CADInfo mtsb = serializer.Deserialize(tr) as CADInfo;
                            if (mtsb != null)
                            {
                                DateTime fileInfo = File.GetCreationTime(fileName);
                                if ((DateTime.Now - fileInfo).TotalDays > 14)
                                {
                                    ExternalApp.Log("Old Client CADInfo " + fileInfo.ToString() + " - letting it go...");
                                    tr.Close();
                                    File.Delete(fileName);
                                    continue;
                                }
                                mtsb.Filename = fileName;
                                _ExistingCADInfoToSend.Add(mtsb);
                            }
                        }
                    }
                    catch { }
                }

            }
            catch { }
        }

        #region -- timed actions (replacement commands) --
        /// <summary>
        /// Writes each timed action to its own cache file, skipping those with Filename set because
        /// they were loaded from the cache and still have a file. A null or empty list does
        /// nothing.
        /// </summary>
        protected static void serializeTimedActions(List<TimedAction> timedActionsToSerialize)
        {
            if (timedActionsToSerialize == null || timedActionsToSerialize.Count == 0)
            {
                return;
            }
            string rootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VelbeDor Technologies",
                        "Clarity",
                        "CachedData",
                        "TimedActions");

            foreach (var ta in timedActionsToSerialize)
            {
                if (!string.IsNullOrEmpty(ta.Filename))
                {
                    continue;
                }
                serializeObject(rootDir, ta, typeof(TimedAction));
            }

        }

        /// <summary>
        /// Adds the cached timed actions to the caller's list instead of a static one, using the
        /// same limit of 500 files, the same 14-day expiry and deletion, and the same per-file
        /// error skipping as the other readers.
        /// </summary>
        protected static void readAnyExistingTimedActions(List<TimedAction> timedActions)
        {
            string rootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                       "VelbeDor Technologies",
                       "Clarity",
                       "CachedData",
                       "TimedActions");
            if (!Directory.Exists(rootDir)) { return; }

            try
            {
                string[] existing = Directory.GetFiles(rootDir, "*.txt");
                if (existing == null || existing.Length == 0) { return; }

                if (existing.Length > 500)
                {
                    ExternalApp.Log("There were " + existing.Length.ToString() + " cached error files in the cache folder: " + rootDir + " --- too many... ignoring!");
                    return;
                }

                var serializer = new XmlSerializer(typeof(TimedAction));
                foreach (var fileName in existing)
                {
                    try
                    {
                        using (TextReader tr = new StreamReader(fileName))
                        {
                            TimedAction mtsb = serializer.Deserialize(tr) as TimedAction;
                            if (mtsb != null)
                            {
                                DateTime fileInfo = File.GetCreationTime(fileName);
                                if ((DateTime.Now - fileInfo).TotalDays > 14)
                                {
                                    ExternalApp.Log("Old Client Timed Action Found for server: " + mtsb.Server + " - " + fileInfo.ToString() + " - letting it go...");
                                    tr.Close();
                                    File.Delete(fileName);
                                    continue;
                                }
                                mtsb.Filename = fileName;
                                timedActions.Add(mtsb);
                            }
                        }
                    }
                    catch { }
                }

            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Removes a cached file after its contents were sent. A null or already-missing name is
        /// ignored, and a delete failure is only logged.
        /// </summary>
        protected static void DeleteExistingFile(string fileName)
        {
            try
            {
                if (fileName != null && File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Unable to delete successfully sent cached data: " + fileName, ex);
            }
        }

        /// <summary>
        /// Its only effect is clearing _FirstTime, so it runs once per process and enables the
        /// shutdown call.
        /// </summary>
        private static void setupAnalytics()
        {
            _FirstTime = false;
        }

        private static void shutdownAnalytics()
        {
        }
        private bool checkOnLocalProcessing(string host)
        {
            return false;
        }

        /// <summary>
        /// Public access to the per-host SSL lookup.
        /// </summary>
        public bool IsSSL(string server)
        {
            return getSSL(server);
        }

        /// <summary>
        /// Uses the same two-step lookup as GetCurrentUser: exact lower-cased host, then the name
        /// before the first dot, otherwise null.
        /// </summary>
        internal static string GetCurrentToken(string host)
        {
            if (_CurrentTokens.ContainsKey(host.ToLower()))
            {
                return _CurrentTokens[host.ToLower()];
            }
            else if (host.Contains("."))
            {
                //drop it
                string shortName = host.Substring(0, host.IndexOf(".")).ToLower();
                if (_CurrentTokens.ContainsKey(shortName))
                {
                    return _CurrentTokens[shortName];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cached REST provider for the host if there is one. Otherwise it trades the
        /// stored SOAP token and user for a provider, waits for it and caches it under the
        /// lower-cased host.
        /// </summary>
        internal static ClarityAuthProvider GetCurrentRESTToken(string host)
        {
            if (_CurrentRESTTokens.ContainsKey(host.ToLower()))
            {
                return _CurrentRESTTokens[host.ToLower()];
            }
            ExternalApp.Log("Retrieving REST Token info...");
            var soapToken = GetCurrentToken(host);
            var task = ServiceFactory.AuthFromSecurityToken(host, getSSL(host), soapToken, GetCurrentUser(host));
            task.Wait(30000);
            _CurrentRESTTokens[host.ToLower()] = task.Result;
            return task.Result;
        }

        /// <summary>
        /// Checks the exact lower-cased host, then the part before the first dot. For example,
        /// "srv01.corp.local" uses the setting stored for "srv01". An unknown host uses SSL only if
        /// it equals the configured metrics server (ignoring case) and that server is set to use
        /// SSL. Otherwise the result is false, meaning plain http.
        /// </summary>
        protected static bool getSSL(string server)
        {
            string shortName = server.ToLower();
            if (_CurrentSSLSetting.ContainsKey(shortName))
            {
                return _CurrentSSLSetting[shortName];
            }
            else if (shortName.Contains("."))
            {
                //try removing everything after the first dot
                var shorter = shortName.Substring(0, shortName.IndexOf("."));
                if (_CurrentSSLSetting.ContainsKey(shorter))
                {
                    return _CurrentSSLSetting[shorter];
                }
            }

            //last chance... is it the "default server for metrics" with ssl..
            return (server.ToUpper() == ExternalApp.GetClaritySettings().DefaultServerForMetrics.ToUpper()
                && ExternalApp.GetClaritySettings().DefaultServerForMetricsUseSSL);
        }

        /// <summary>
        /// Resolves the host through DNS and appends a "HostName:" line and an "IP(s):" line to
        /// details. On failure, it appends the error message and rethrows when throwOnError is set.
        /// </summary>
        protected void getIPNameInfo(string server, ref string details, bool throwOnError)
        {
            try
            {
                var ipRegex = new Regex(@"[0-9]{2,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}");
                bool isIp = ipRegex.IsMatch(server);
                System.Net.IPHostEntry host;
                if (isIp)
                {
                    host = System.Net.Dns.GetHostEntry(server);
                }
                else
                {
                    host = System.Net.Dns.GetHostEntry(server);
                }
                details += "HostName: " + host.HostName + Environment.NewLine;
                string ips = "IP(s): ";
                if (host.AddressList != null && host.AddressList.Length > 0)
                {
                    ips += string.Join(", ", host.AddressList.Select(o => o.ToString()).ToArray());
                }
                else
                {
                    ips += "none";
                }
                details += ips + Environment.NewLine;
            }
            catch (Exception e)
            {
                details += "HostName: " + e.Message + Environment.NewLine;
                ExternalApp.Log("Exception in host lookup: " + e.GetType().Name + ": " + e.Message);
                if (throwOnError)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Requests the root page over plain http. It returns "OK" on success, the WebException
        /// status name (such as "ConnectFailure") for web errors, or the exception type and message
        /// otherwise.
        /// </summary>
        protected string checkHttpConnection(string machine)
        {
            try
            {
                using (System.Net.WebClient webclient = new System.Net.WebClient())
                {
                    webclient.DownloadString("http://" + machine + "/");
                    return "OK";
                }
            }
            catch (System.Net.WebException ex)
            {
                return ex.Status.ToString();
            }
            catch (Exception e)
            {
                return "Exception: " + e.GetType().Name + ": " + e.Message;
            }
        }

        /// <summary>
        /// Each line reads server|user|encryptedPassword|secure|sso, for example
        /// "srv01|user1|ENC|1|0". The first line whose server matches, ignoring case, is removed
        /// and the new line is inserted at the top before the whole file is rewritten. Errors are
        /// only logged.
        /// </summary>
        protected void storeSignInData(string server, string user, string password, bool secure, bool sso)
        {
            // Store it...
            try
            {
                string path = getPasswordStore();
                List<string> existing = new List<string>();
                if (File.Exists(path))
                {
                    string[] existingData = File.ReadAllLines(path);
                    if (existingData != null && existingData.Length > 0)
                    {
                        existing.AddRange(existingData);
                    }
                }
                //remove connection if present
                string previous = existing.Where(o => o.ToUpper().StartsWith(server.ToUpper() + "|")).FirstOrDefault();
                if (previous != null)
                {
                    existing.Remove(previous);
                }

                string encrypted = EncryptionHelper.Encrypt(password, KEYSTORESTRING, true);
                previous = server + "|" + user + "|" + encrypted + "|" + (secure ? "1" : "0") + "|" + (sso ? "1" : "0");
                existing.Insert(0, previous);
                File.WriteAllLines(path, existing.ToArray());
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Error storing signin data", ex);
            }
        }

        /// <summary>
        /// Returns the server field of every line with at least three fields, in file order, so the
        /// most recently stored host comes first. Duplicates are kept. The result is null when the
        /// file is missing or empty.
        /// </summary>
        protected IList<string> readStoredHostsWithPassword()
        {
            List<string> ret = new List<string>();

            string path = getPasswordStore();
            if (!File.Exists(path))
            {
                return null;
            }
            string[] existingData = File.ReadAllLines(path);
            if (existingData == null || existingData.Length == 0)
            {
                return null;
            }

            foreach (var line in existingData)
            {
                //entries with at least server, user and password fields
                string[] fields = line.Split('|');
                if (fields.Length >= 3)
                {
                    ret.Add(fields[0]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Fills the outputs from the first line whose server matches, ignoring case. A line with
        /// only three fields reads as not secure and not SSO. Returns false with null user and
        /// password when no line matches or the file is missing or empty.
        /// </summary>
        protected bool readFromStoredSignInData(string server, out string user, out string password, out bool secure, out bool sso)
        {
            user = null;
            password = null;
            secure = false;
            sso = false;
            string path = getPasswordStore();
            if (!File.Exists(path))
            {
                return false;
            }
            string[] existingData = File.ReadAllLines(path);
            if (existingData == null || existingData.Length == 0)
            {
                return false;
            }

            foreach (var line in existingData)
            {
                string[] fields = line.Split('|');
                if (fields.Length >= 3 && (server.ToUpper() == fields[0].ToUpper()))
                {
                    user = fields[1];
                    password = EncryptionHelper.Decrypt(fields[2], KEYSTORESTRING, true);
                    if (fields.Length >= 4)
                    {
                        secure = (fields[3] == "1");
                    }
                    if (fields.Length >= 5)
                    {
                        sso = (fields[4] == "1");
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps a list of lower-cased user names, newest at the top. The file is rewritten only
        /// when the user is new, so the lower-casing of older lines is saved only at that point.
        /// </summary>
        protected void storeUserData(string user)
        {
            try
            {
                string path = getUserStore();
                List<string> existing = new List<string>();
                if (File.Exists(path))
                {
                    string[] existingData = File.ReadAllLines(path);
                    if (existingData != null && existingData.Length > 0)
                    {
                        existing.AddRange(existingData);
                    }
                }

                for (int i = 0; i < existing.Count; i++)
                {
                    existing[i] = existing[i].ToLower();
                }

                string currentToLower = user.ToLower();
                if (!existing.Contains(currentToLower))
                {
                    existing.Insert(0, currentToLower);
                    File.WriteAllLines(path, existing.ToArray());
                }
            }
            catch (Exception ex)
            {
                ExternalApp.Log("Error storing user data", ex);
            }
        }

        /// <summary>
        /// Returns every stored user line, or null when the file is missing or empty.
        /// </summary>
        protected string[] getUserStoreData()
        {
            string path = getUserStore();
            if (File.Exists(path))
            {
                string[] existingData = File.ReadAllLines(path);
                if (existingData == null || existingData.Length == 0)
                {
                    return null;
                }
                else
                {
                    return existingData;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the path of the user list, creating its folder as a side effect so callers can
        /// write to it directly.
        /// </summary>
        protected string getUserStore()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "VelbeDor Technologies", "Clarity", "Users.txt");
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return path;
        }

        /// <summary>
        /// Returns the path of the credential store that storeSignInData writes and AutoLogin
        /// reads, creating its folder as a side effect.
        /// </summary>
        protected string getPasswordStore()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "VelbeDor Technologies", "Clarity", "Servers.txt");
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return path;
        }
    }
}
