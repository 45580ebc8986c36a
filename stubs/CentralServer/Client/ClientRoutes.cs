// Central server stand-in, Revit add-in side: the HTTP routes that the add-in calls beyond
// RestServer's — /REST/Manifest, /REST/Project (bearer token), /REST/CADInfo, the journal uploads
// under /REST/Journals/Journal, the single sign-on pages under /CentralAdministrator/SSO/ (a plain
// stand-in identity provider: a user-name and password form) and the updater's version files
// under /Updates/{application}.txt. They listen on their own prefixes beside RestServer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CentralServerWebServices.Models;
using CentralServerWebServices.Models.REST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn.Client
{
    public class ClientRoutes
    {
        private readonly ClientState _client;
        private readonly HttpListener _listener = new HttpListener();
        private readonly HttpListener _projects = new HttpListener();

        /// <param name="baseAddress">The web services' root, http://127.0.0.1:{port}/CentralServerWebServices/.</param>
        public ClientRoutes(ClientState client, string baseAddress)
        {
            _client = client;
            string root = new Uri(new Uri(baseAddress), "/").ToString();
            foreach (string prefix in new[] { "REST/Manifest/", "REST/CADInfo/", "REST/Journals/", "REST/SpacePlanning/" })
                _listener.Prefixes.Add(baseAddress + prefix);
            _listener.Prefixes.Add(root + "CentralAdministrator/SSO/");
            _listener.Prefixes.Add(root + "Updates/");
            _projects.Prefixes.Add(baseAddress + "REST/Project/");
        }

        public void Start()
        {
            Listen(_listener);
            try
            {
                Listen(_projects);
            }
            catch (HttpListenerException ex)
            {
                // Another part of the stand-in holds the /REST/Project/ prefix.
                Console.WriteLine("GET /REST/Project is not served by the add-in routes: " + ex.Message);
            }
        }

        private void Listen(HttpListener listener)
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
            if (_projects.IsListening) _projects.Close();
        }

        private class Reply
        {
            public int Status;
            public object Json;
            public string Html;
            public string Text;
            public string Location;
        }

        private static Reply Json(int status, object body = null) { return new Reply { Status = status, Json = body }; }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = Route(context.Request);
            }
            catch (Exception ex)
            {
                reply = Json(500, ex.Message);
            }
            var response = context.Response;
            string text = reply.Html ?? reply.Text ?? (reply.Json == null ? "" : JsonConvert.SerializeObject(reply.Json));
            response.ContentType = reply.Html != null ? "text/html; charset=utf-8" : reply.Text != null ? "text/plain; charset=utf-8" : "application/json";
            if (reply.Location != null)
                response.RedirectLocation = reply.Location;
            response.StatusCode = reply.Status;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private Reply Route(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = request.HttpMethod.ToUpperInvariant();
            byte[] raw;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                raw = ms.ToArray();
            }
            Match m;

            if (method == "GET" && path.EndsWith("/REST/Manifest"))
                return Json(200, manifest());
            if (path.Contains("/REST/SpacePlanning/"))
            {
                if (restUser(request) == null)
                    return Json(401, "Invalid or missing token.");
                HttpStatusCode status;
                object body;
                if (SpacePlanningRoutes.TryHandle(_client.State, method, path, Encoding.UTF8.GetString(raw), out status, out body))
                    return Json((int)status, body);
            }
            if (method == "GET" && path.EndsWith("/REST/Project"))
                return projects(request);
            if (method == "POST" && path.EndsWith("/REST/CADInfo"))
            {
                if (_client.State.Authenticate(request.Headers["UserName"], request.Headers["Token"]) == null)
                    return Json(401, "Invalid or missing token.");
                var info = JObject.Parse(Encoding.UTF8.GetString(raw));
                lock (_client.Lock) _client.CADInfos.Add(info);
                ClientState.Stored("CAD info: " + info["VersionName"] + " " + info["VersionBuild"] + " on " + info["MachineName"] + ", " + ((info["LoadedAddins"] as JArray)?.Count ?? 0) + " add-in(s)");
                return Json(200);
            }
            if (method == "POST" && path.EndsWith("/REST/Journals/Journal"))
            {
                string name = request.Headers["FileName"];
                if (string.IsNullOrEmpty(name))
                    return Json(400, "The FileName header is missing.");
                storeJournal(name, raw);
                return Json(200, name);
            }
            if (method == "POST" && path.EndsWith("/REST/Journals/Journal/session"))
            {
                string id = Guid.NewGuid().ToString("N");
                lock (_client.Lock) _client.UploadSessions[id] = new MemoryStream();
                return Json(200, new { SessionId = id });
            }
            if (method == "PUT" && (m = Regex.Match(path, @"/REST/Journals/Journal/session/([^/]+)$")).Success)
                return chunk(m.Groups[1].Value, request.Headers["FileName"], request.Headers["Content-Range"], raw);
            if (path.EndsWith("/CentralAdministrator/SSO/Login"))
                return ssoLogin(request, method == "POST" ? parseForm(Encoding.UTF8.GetString(raw)) : null);
            if (method == "GET" && path.EndsWith("/CentralAdministrator/SSO/Complete"))
                return new Reply { Status = 200, Html = page("Signed in", "<p>You are signed in to Clarity. You may close this window.</p>") };
            if (method == "GET" && path.EndsWith("/CentralAdministrator/SSO/Error"))
                return new Reply { Status = 200, Html = page("Sign-in failed", "<p>" + WebUtility.HtmlEncode(request.QueryString["reason"]) + "</p>") };
            if (method == "GET" && (m = Regex.Match(path, @"/Updates/([^/]+)\.txt$")).Success)
            {
                string version;
                lock (_client.Lock)
                {
                    if (!_client.ClientVersions.TryGetValue(Uri.UnescapeDataString(m.Groups[1].Value), out version))
                        return Json(404, "No such application.");
                }
                return new Reply { Status = 200, Text = version };
            }
            return Json(404, "No route " + method + " " + path);
        }

        private ManifestModel manifest()
        {
            var m = _client.State.Manifest;
            return new ManifestModel
            {
                BaseProduct = new ClarityProduct { Name = m.ServerName, Version = m.ClarityVersion },
                Settings = new Dictionary<string, string> { { "LicenseType", m.LicenseType } }
            };
        }

        /// <summary>The user of a REST sign-in (bearer token from GetRESTToken); null without one.</summary>
        private string restUser(HttpListenerRequest request)
        {
            string auth = request.Headers["Authorization"] ?? "";
            string user;
            lock (_client.Lock)
            {
                if (!auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !_client.RestTokens.TryGetValue(auth.Substring(7).Trim(), out user))
                    return null;
            }
            return user;
        }

        /// <summary>The active projects, for a REST sign-in (bearer token from GetRESTToken).</summary>
        private Reply projects(HttpListenerRequest request)
        {
            if (restUser(request) == null)
                return Json(401, "Invalid or missing token.");
            return Json(200, _client.State.Projects.Where(p => p.Active).Select(p => new ClarityProject
            {
                Id = p.Id, Name = p.Name, Number = p.Number, ProjectType = p.ProjectType, Active = p.Active, Office = p.Office
            }).ToList());
        }

        private void storeJournal(string name, byte[] data)
        {
            lock (_client.Lock) _client.Journals[name] = data;
            ClientState.Stored("journal " + name + " (" + data.Length + " bytes)");
        }

        /// <summary>One part of a resumable upload ("bytes first-last/total"); the last part stores the journal.</summary>
        private Reply chunk(string sessionId, string name, string range, byte[] data)
        {
            Match r = Regex.Match(range ?? "", @"^bytes (\d+)-(\d+)/(\d+)$");
            if (!r.Success || string.IsNullOrEmpty(name))
                return Json(400, "The FileName or Content-Range header is missing.");
            long first = long.Parse(r.Groups[1].Value), last = long.Parse(r.Groups[2].Value), total = long.Parse(r.Groups[3].Value);
            MemoryStream parts;
            lock (_client.Lock)
            {
                if (!_client.UploadSessions.TryGetValue(sessionId, out parts))
                    return Json(404, "Unknown upload session.");
                if (last - first + 1 != data.Length || first != parts.Length)
                    return Json(400, "The part does not continue the upload.");
                parts.Write(data, 0, data.Length);
                if (parts.Length < total)
                    return Json(200, "");
                _client.UploadSessions.Remove(sessionId);
            }
            storeJournal(name, parts.ToArray());
            return Json(200, name);
        }

        /// <summary>
        /// The stand-in identity provider: a form for the user's name and password; on success the
        /// request id is answered for GetSAMLResponse and the browser goes on to the completion page.
        /// </summary>
        private Reply ssoLogin(HttpListenerRequest request, Dictionary<string, string> form)
        {
            string requestId = request.QueryString["requestId"];
            if (string.IsNullOrEmpty(requestId))
                return new Reply { Status = 302, Location = "/CentralAdministrator/SSO/Error?reason=" + Uri.EscapeDataString("No sign-in request.") };
            if (form == null)
            {
                return new Reply
                {
                    Status = 200,
                    Html = page("Clarity Sign In", "<form method=\"post\"><p>User <input name=\"user\"/></p><p>Password <input name=\"password\" type=\"password\"/></p><p><input type=\"submit\" value=\"Sign In\"/></p></form>")
                };
            }
            string name, password;
            form.TryGetValue("user", out name);
            form.TryGetValue("password", out password);
            UserRecord user = _client.State.FindUser(name);
            if (user == null || user.IsDisabled || user.Password != password)
                return new Reply { Status = 302, Location = "/CentralAdministrator/SSO/Error?reason=" + Uri.EscapeDataString("Unknown user or wrong password.") };
            lock (_client.Lock) _client.State.SamlResponses[requestId] = user.UserName;
            return new Reply { Status = 302, Location = "/CentralAdministrator/SSO/Complete?requestId=" + Uri.EscapeDataString(requestId) };
        }

        /// <summary>The fields of a posted HTML form (application/x-www-form-urlencoded).</summary>
        private static Dictionary<string, string> parseForm(string body)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return fields;
        }

        private static string page(string title, string body)
        {
            return "<!DOCTYPE html><html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h2>" + WebUtility.HtmlEncode(title) + "</h2>" + body + "</body></html>";
        }
    }
}
