// Central server stand-in: the /CentralServerWebServices/REST/ routes that the add-in calls, with
// the headers and JSON that it sends, answered from ServerState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CentralServerWebServices.Models;
using CentralServerWebServices.Models.REST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn
{
    public class RestServer
    {
        private readonly ServerState _state;
        private readonly HttpListener _listener = new HttpListener();

        public RestServer(ServerState state, string baseAddress)
        {
            _state = state;
            _listener.Prefixes.Add(baseAddress + "REST/");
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

        public void Stop()
        {
            _listener.Close();
        }

        private class Reply
        {
            public HttpStatusCode Status;
            public object Body;
            public Reply(HttpStatusCode status, object body = null) { Status = status; Body = body; }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = Route(context.Request);
            }
            catch (Exception ex)
            {
                reply = new Reply(HttpStatusCode.InternalServerError, ex.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.Body == null ? "" : JsonConvert.SerializeObject(reply.Body));
            context.Response.StatusCode = (int)reply.Status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private Reply Route(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = request.HttpMethod.ToUpperInvariant();
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Match m;

            // Sent without credentials (the add-in's model-time report).
            if (method == "POST" && path.EndsWith("/REST/ModelTime"))
            {
                lock (_state.Lock) _state.ModelTimes.Add(JObject.Parse(body));
                return new Reply(HttpStatusCode.OK);
            }

            UserRecord user = Authenticate(request);
            // A schedule's targets are read without a sign-in (the add-in's basic REST client).
            if (user == null && !(method == "GET" && Regex.IsMatch(path, @"/REST/LaunchableTask/\d+/targets$")))
                return new Reply(HttpStatusCode.Unauthorized, "Invalid or missing token.");

            if (method == "POST" && path.EndsWith("/REST/ModelEvents"))
            {
                lock (_state.Lock) _state.ModelEvents.Add(JObject.Parse(body));
                return new Reply(HttpStatusCode.OK);
            }
            if (method == "POST" && path.EndsWith("/REST/ServerLog"))
            {
                var logs = JsonConvert.DeserializeObject<List<ServerLogModel>>(body);
                lock (_state.Lock) _state.ServerLogs.AddRange(logs);
                return new Reply(HttpStatusCode.OK);
            }
            if (method == "GET" && path.EndsWith("/REST/LaunchableTask"))
            {
                ProjectRecord project = _state.FindProject(request.QueryString["projectIdentifier"]);
                if (project == null || project.TaskSchedules.Count == 0)
                    return new Reply(HttpStatusCode.NotFound, "No launchable tasks for this project.");
                return new Reply(HttpStatusCode.OK, project.TaskSchedules.Select(s => new LaunchableTaskModel
                {
                    Id = s.Id, Name = s.Name, FileScoped = s.FileScoped, IsCustomizable = s.IsCustomizable, TaskType = s.TaskType, IsTargetCustomizable = s.IsTargetCustomizable
                }).ToList());
            }
            if ((m = Regex.Match(path, @"/REST/LaunchableTask/(\d+)/(parameters|targets)$")).Success)
            {
                ProjectRecord project;
                ScheduleRecord schedule = _state.FindSchedule(int.Parse(m.Groups[1].Value), out project);
                if (schedule == null)
                    return new Reply(HttpStatusCode.NotFound, "Unknown task schedule.");
                if (m.Groups[2].Value == "targets")
                    return new Reply(HttpStatusCode.OK, schedule.Targets);
                return new Reply(HttpStatusCode.OK, schedule.InputParameters.Select(p => new LaunchableTaskParameterModel(p, schedule.Schedule)).ToList());
            }
            if (method == "GET" && (m = Regex.Match(path, @"/REST/Task/(\d+)$")).Success)
            {
                var task = _state.Tasks.FirstOrDefault(t => t.Id == int.Parse(m.Groups[1].Value));
                return task == null ? new Reply(HttpStatusCode.NotFound, "Unknown task.") : new Reply(HttpStatusCode.OK, task);
            }
            if (method == "POST" && (m = Regex.Match(path, @"/REST/Task/(\d+)(/launchAndClaim)?$")).Success)
            {
                ProjectRecord project;
                ScheduleRecord schedule = _state.FindSchedule(int.Parse(m.Groups[1].Value), out project);
                if (schedule == null)
                    return new Reply(HttpStatusCode.NotFound, "Unknown task schedule.");
                var launch = JsonConvert.DeserializeObject<CreateTaskModel>(body) ?? new CreateTaskModel();
                var task = _state.CreateTask(project, schedule, launch, user);
                if (!m.Groups[2].Success)
                    return new Reply(HttpStatusCode.OK, task.Id);
                // Claimed for the caller's machine: the tasks that it is to run itself.
                lock (_state.Lock)
                {
                    var claimed = task.ChildTasks.Count > 0 ? _state.Tasks.Where(t => task.ChildTasks.Contains(t.Id)).ToList() : new List<CentralServerWebServices.Models.SOAP.WebTask> { task };
                    foreach (var t in claimed)
                    {
                        t.Status = CentralServerWebServices.Models.SOAP.WebTaskStatus.InProgress;
                        t.Processor = launch.LocalMachineName;
                        t.DateStarted = DateTime.UtcNow;
                    }
                    return new Reply(HttpStatusCode.OK, claimed.Select(t => t.Id).ToList());
                }
            }
            return new Reply(HttpStatusCode.NotFound, "No route " + method + " " + path);
        }

        /// <summary>The caller's token is read as the server's models read it (RequestHeaders: the
        /// Token header, else a bearer Authorization header); the add-in's model-event report sends
        /// the bare token as Authorization.</summary>
        private UserRecord Authenticate(HttpListenerRequest request)
        {
            var message = new HttpRequestMessage();
            foreach (string name in request.Headers.AllKeys)
                message.Headers.TryAddWithoutValidation(name, request.Headers[name]);
            var headers = new RequestHeaders(message);
            string token = message.Headers.Contains("Token") || (request.Headers["Authorization"] ?? "").ToUpperInvariant().StartsWith("BEARER ")
                ? headers.Token : request.Headers["Authorization"];
            string userName = message.Headers.Contains("UserName") ? headers.UserName : null;
            return _state.Authenticate(userName, token);
        }
    }
}
