// Central server stand-in, task-server side: the /CentralServerWebServices/REST/ routes that the task
// server and its task-creation API call (registration, alerts, output folders, task creation and
// status, artifact uploads, metrics, security manifest, worksets, project models). They listen on
// their own prefixes beside the add-in's RestServer; the per-task routes under /REST/Task/{id}/ are
// added for each schedule and each claimed task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CentralServerWebServices.Models.REST;
using CentralServerWebServices.Models.SOAP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn.TaskServer
{
    public class TaskServerRoutes
    {
        private static readonly string[] Prefixes = { "TaskServer/", "Task/BatchGet/", "Artifact/", "MetricCollection/", "ModelTag/", "SecurityManifest/", "SystemAlerts/", "Workset/" };

        private readonly TaskServerState _ts;
        private readonly string _rest;
        private readonly HttpListener _listener = new HttpListener();

        public TaskServerRoutes(TaskServerState ts, string baseAddress)
        {
            _ts = ts;
            _rest = baseAddress + "REST/";
            foreach (var prefix in Prefixes)
                _listener.Prefixes.Add(_rest + prefix);
            // Per project and per schedule, so that the add-in's routes keep /REST/Project/ and /REST/Task/.
            foreach (var project in ts.State.Projects)
                _listener.Prefixes.Add(_rest + "Project/" + Uri.EscapeDataString(project.Id) + "/models/");
            foreach (var schedule in ts.State.Projects.SelectMany(p => p.TaskSchedules))
                _listener.Prefixes.Add(_rest + "Task/" + schedule.Id + "/launchAndList/");
        }

        /// <summary>Serves /REST/Task/{id}/outputrootfolder for a task that has been claimed.</summary>
        public void AddTask(int taskId)
        {
            var prefix = _rest + "Task/" + taskId + "/outputrootfolder/";
            lock (_listener)
                if (!_listener.Prefixes.Contains(prefix))
                    _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => _listener.Close();

        private void Serve(HttpListenerContext context)
        {
            int status;
            object body;
            try
            {
                status = Route(context.Request, out body);
            }
            catch (Exception ex)
            {
                status = 500;
                body = ex.Message;
            }
            var bytes = Encoding.UTF8.GetBytes(body == null ? "" : JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>A task server's service token, or a signed-in user's token (with its UserName header).</summary>
        private bool Authorized(HttpListenerRequest request)
        {
            var token = request.Headers["Token"];
            return TaskServerState.IsServiceToken(token) || _ts.State.Authenticate(request.Headers["UserName"], token) != null;
        }

        private int Route(HttpListenerRequest request, out object result)
        {
            result = null;
            if (!Authorized(request))
            {
                result = "Invalid or missing token.";
                return 401;
            }
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var method = request.HttpMethod.ToUpperInvariant();
            byte[] raw;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                raw = ms.ToArray();
            }
            var body = Encoding.UTF8.GetString(raw);
            var state = _ts.State;
            Match m;

            lock (state.Lock)
            {
                if (path.EndsWith("/REST/TaskServer/DisabledPostTaskActions") && method == "GET")
                {
                    result = _ts.DisabledPostTaskActions;
                    return 200;
                }
                if (path.EndsWith("/REST/TaskServer") && method == "POST")
                    return Register(JObject.Parse(body), out result);
                if (path.EndsWith("/REST/TaskServer") && method == "GET")
                {
                    var found = _ts.Registration(request.QueryString["server"], request.QueryString["processor"]);
                    result = found == null ? null : new List<JObject> { found };
                    return found == null ? 404 : 200;
                }
                if (method == "POST" && (m = Regex.Match(path, @"/REST/TaskServer/(\d+)/alert$")).Success)
                {
                    if (!_ts.TaskServers.Any(r => (int)r["Id"] == int.Parse(m.Groups[1].Value)))
                        return 404;
                    var alert = JObject.Parse(body);
                    alert["TaskServerId"] = int.Parse(m.Groups[1].Value);
                    _ts.Alerts.Add(alert);
                    return 200;
                }
                if (method == "POST" && (m = Regex.Match(path, @"/REST/Task/(\d+)/outputrootfolder$")).Success)
                {
                    var id = int.Parse(m.Groups[1].Value);
                    if (_ts.Task(id) == null)
                        return 404;
                    _ts.OutputRootFolders[id] = JsonConvert.DeserializeObject<OutputRootFolderModel>(Unquote(body)).OutputRootFolder;
                    return 200;
                }
                if (method == "POST" && (m = Regex.Match(path, @"/REST/Task/(\d+)/launchAndList$")).Success)
                {
                    ScheduleRecord schedule = state.FindSchedule(int.Parse(m.Groups[1].Value), out ProjectRecord project);
                    if (schedule == null)
                        return 404;
                    var user = state.Authenticate(request.Headers["UserName"], request.Headers["Token"]) ?? state.Users.First();
                    var task = state.CreateTask(project, schedule, JsonConvert.DeserializeObject<CreateTaskModel>(body) ?? new CreateTaskModel(), user);
                    result = task.ChildTasks.Count > 0 ? task.ChildTasks.ToList() : new List<int> { task.Id };
                    return 200;
                }
                if (method == "POST" && path.EndsWith("/REST/Task/BatchGet"))
                {
                    var ids = JsonConvert.DeserializeObject<List<int>>(body) ?? new List<int>();
                    result = state.Tasks.Where(t => ids.Contains(t.Id)).ToList();
                    return 200;
                }
                if (method == "POST" && path.EndsWith("/REST/Artifact/start"))
                {
                    var session = Guid.NewGuid().ToString("N");
                    _ts.UploadSessions[session] = new KeyValuePair<string, string>(null, null);
                    result = new NewUploadSessionModel { SessionId = session };
                    return 200;
                }
                if (method == "POST" && path.EndsWith("/REST/Artifact/resumable"))
                    return Chunk(request, raw);
                if (method == "POST" && path.EndsWith("/REST/Artifact"))
                {
                    _ts.Store(Destination(request), request.Headers["Location"], raw);
                    return 200;
                }
                if (method == "POST" && (path.EndsWith("/REST/MetricCollection") || path.EndsWith("/REST/ModelTag")))
                {
                    var metric = JObject.Parse(body);
                    metric["Route"] = path.Substring(path.LastIndexOf('/') + 1);
                    _ts.Metrics.Add(metric);
                    return 200;
                }
                if (method == "GET" && path.EndsWith("/REST/SecurityManifest"))
                {
                    // No security contexts are kept: a plain manifest without trusted paths.
                    result = new SecurityManifestModel { Name = "Default", TrustedPaths = new List<string>() };
                    return 200;
                }
                if ((method == "POST" && path.EndsWith("/REST/SystemAlerts/Send")) || (method == "PUT" && path.EndsWith("/REST/SystemAlerts/Clear")))
                {
                    var alert = JObject.Parse(body);
                    alert["Route"] = path.Substring(path.LastIndexOf('/') + 1);
                    _ts.Alerts.Add(alert);
                    return 200;
                }
                if (method == "GET" && path.EndsWith("/REST/Workset"))
                {
                    result = new List<WorksetModel>();
                    return 200;
                }
                if (method == "GET" && (m = Regex.Match(path, @"/REST/Project/([^/]+)/models$")).Success)
                {
                    var project = state.FindProject(Uri.UnescapeDataString(m.Groups[1].Value));
                    if (project == null)
                        return 404;
                    result = project.Models.Select(model => new ProjectModelTarget { Name = model, ExternalId = model, ModelType = Path.GetExtension(model).TrimStart('.').ToUpperInvariant() }).ToList();
                    return 200;
                }
            }
            result = "No route " + method + " " + path;
            return 404;
        }

        /// <summary>Registers a task server (ProcessorServerDetails), replacing its earlier entry and keeping its Id.</summary>
        private int Register(JObject registration, out object result)
        {
            var earlier = _ts.Registration((string)TaskServerState.Field(registration, "ServerName"), (string)TaskServerState.Field(registration, "ProcessorType"));
            if (earlier != null)
                _ts.TaskServers.Remove(earlier);
            foreach (var id in registration.Properties().Where(p => p.Name.Equals("Id", StringComparison.OrdinalIgnoreCase)).ToList())
                id.Remove();
            registration["Id"] = earlier != null ? (int)earlier["Id"] : _ts.TaskServers.Select(r => (int)r["Id"]).DefaultIfEmpty(0).Max() + 1;
            _ts.TaskServers.Add(registration);
            result = registration;
            return 200;
        }

        private int Chunk(HttpListenerRequest request, byte[] raw)
        {
            var session = request.Headers["SessionId"];
            var range = Regex.Match(request.Headers["ContentRange"] ?? "", @"^bytes (\d+)-(\d+)/(\d+)$");
            if (session == null || !_ts.UploadSessions.ContainsKey(session) || !range.Success)
                return 400;
            var start = long.Parse(range.Groups[1].Value);
            if (long.Parse(range.Groups[2].Value) - start + 1 != raw.Length)
                return 400;
            _ts.Store(Destination(request), request.Headers["Location"], raw, start);
            // The last chunk ends the session.
            if (long.Parse(range.Groups[2].Value) + 1 >= long.Parse(range.Groups[3].Value))
                _ts.UploadSessions.Remove(session);
            return 200;
        }

        private static string Destination(HttpListenerRequest request)
            => request.Headers["FileUploadDestination"] == "Backups" ? "Backups" : "Artifacts";

        /// <summary>A JSON body that was sent as a JSON string holding the object.</summary>
        private static string Unquote(string body)
            => body.TrimStart().StartsWith("\"") ? JsonConvert.DeserializeObject<string>(body) : body;
    }
}
