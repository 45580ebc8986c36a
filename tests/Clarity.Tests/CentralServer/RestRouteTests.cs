using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using CentralServerWebServices.Models.REST;
using CentralServerWebServices.Models.SOAP;
using ClaritySOAP;
using Newtonsoft.Json;
using Xunit;

namespace Clarity.Tests.CentralServer
{
    /// <summary>The REST routes that the add-in calls, with the headers and JSON that CoreController and ModelEventCommand send.</summary>
    public class RestRouteTests : IClassFixture<CentralServerFixture>
    {
        /// <summary>
        /// The architectural model of the seeded project; it is URL-escaped when used in a query.
        /// </summary>
        private const string Model = "RSN://127.0.0.1/Hospital/Hospital_ARCH.rvt";
        private readonly CentralServerFixture _server;
        private readonly string _token;

        public RestRouteTests(CentralServerFixture server)
        {
            _server = server;
            _token = ClientFactory.CreateSecurity(server.Host, false).ClaritySignIn("jdoe", "secret", "PC1");
        }

        /// <summary>
        /// With signed set, the Token, UserName and MachineName headers are added; Authorization is
        /// a separate header, as ModelEventCommand sends it.
        /// </summary>
        private (HttpStatusCode Status, string Body) Send(string method, string route, object body = null, bool signed = true, string authorization = null)
        {
            var request = WebRequest.CreateHttp("http://" + _server.Host + "/CentralServerWebServices/REST/" + route);
            request.Method = method;
            if (signed)
            {
                request.Headers.Add("Token", _token);
                request.Headers.Add("UserName", "jdoe");
                request.Headers.Add("MachineName", "PC1");
            }
            if (authorization != null)
                request.Headers.Add("Authorization", authorization);
            if (body != null)
            {
                // A string body goes out verbatim so a test controls the exact JSON; any other
                // object is serialized with Json.NET.
                byte[] bytes = Encoding.UTF8.GetBytes(body as string ?? JsonConvert.SerializeObject(body));
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return (response.StatusCode, reader.ReadToEnd());
        }

        /// <summary>
        /// Checking 200 first makes a failed route fail on its status rather than on a JSON error.
        /// </summary>
        private static T Read<T>((HttpStatusCode Status, string Body) response)
        {
            Assert.Equal(HttpStatusCode.OK, response.Status);
            return JsonConvert.DeserializeObject<T>(response.Body);
        }

        [Fact]
        public void LaunchableTasks_AndTheirParameters_ForTheModel()
        {
            var tasks = Read<List<LaunchableTaskModel>>(Send("GET", "LaunchableTask?projectIdentifier=" + System.Uri.EscapeDataString(Model)));
            // Tasks 11 and 12 belong to the model's project.
            Assert.Equal(new[] { 11, 12 }, tasks.Select(t => t.Id).ToArray());

            var parameters = Read<List<Dictionary<string, object>>>(Send("GET", "LaunchableTask/11/parameters"));
            // The schedule's saved value replaces the declared default; a parameter without one keeps it.
            Assert.Equal("A3", parameters.Single(p => (string)p["Name"] == "PaperSize")["ParameterDefault"]);
            Assert.Equal("false", parameters.Single(p => (string)p["Name"] == "Combine")["ParameterDefault"]);

            // A model in no project gives 404.
            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "LaunchableTask?projectIdentifier=" + System.Uri.EscapeDataString("RSN://127.0.0.1/None.rvt")).Status);
        }

        [Fact]
        public void LaunchTask_QueuesIt_WithTheOverrides_AndItCanBeRead()
        {
            // POST Task/11 returns the new task's id, with Combine overridden to "true".
            int id = Read<int>(Send("POST", "Task/11", new CreateTaskModel
            {
                SpecifiedModel = "Hospital_ARCH.rvt", TaskParameterOverrides = new Dictionary<string, string> { { "Combine", "true" } }
            }));
            var task = Read<WebTask>(Send("GET", "Task/" + id));
            Assert.Equal(WebTaskStatus.New, task.Status);
            Assert.Equal("Hospital_ARCH.rvt", task.Target);
            // The override replaces Combine, while PaperSize keeps "A3", the schedule's saved
            // value.
            Assert.Equal("true", task.TaskParameters.Single(p => p.Name == "Combine").Value);
            Assert.Equal("A3", task.TaskParameters.Single(p => p.Name == "PaperSize").Value);
        }

        [Fact]
        public void LaunchAndClaim_ClaimsOneTaskPerTarget_ForTheCallersMachine()
        {
            var ids = Read<List<int>>(Send("POST", "Task/11/launchAndClaim", new CreateTaskModel
            {
                TaskTargetOverrides = new List<string> { Model, "RSN://127.0.0.1/Hospital/Hospital_MEP.rvt" }, LocalMachineName = "PC1"
            }));
            // One task per target: two targets give two ids, each already InProgress with PC1 as
            // its processor.
            Assert.Equal(2, ids.Count);
            foreach (int id in ids)
            {
                var task = Read<WebTask>(Send("GET", "Task/" + id));
                Assert.Equal(WebTaskStatus.InProgress, task.Status);
                Assert.Equal("PC1", task.Processor);
            }
        }

        [Fact]
        public void Reports_ModelEventWithBareToken_ModelTimeUnsigned_ServerLogs_AndRefusesUnsignedCalls()
        {
            // ModelEventCommand sends the bare token as Authorization and the user in the body.
            Assert.Equal(HttpStatusCode.OK, Send("POST", "ModelEvents", "{\"UserName\":\"jdoe\",\"ModelPath\":\"" + Model + "\",\"EventType\":\"Milestone\"}",
                signed: false, authorization: _token).Status);
            // The event is checked in the server's in-memory state rather than through a route.
            Assert.Contains(_server.Server.State.ModelEvents, e => (string)e["EventType"] == "Milestone");

            // ModelTime is accepted with no headers at all.
            Assert.Equal(HttpStatusCode.OK, Send("POST", "ModelTime", new { Filename = "t1" }, signed: false).Status);
            Assert.Equal(HttpStatusCode.OK, Send("POST", "ServerLog", new[] { new ServerLogModel { Username = "jdoe", Detail = "A.rvt : boom", ServerLogType = LogType.Error } }).Status);
            Assert.Equal("A.rvt : boom", _server.Server.State.ServerLogs.Last().Detail);
            // An unsigned read of a task is refused with 401, unlike ModelTime above.
            Assert.Equal(HttpStatusCode.Unauthorized, Send("GET", "Task/1", signed: false).Status);
        }
    }
}
