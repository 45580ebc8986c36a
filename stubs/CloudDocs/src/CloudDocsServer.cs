// Stand-in of the cloud document API and its web-hook relay: an HttpListener on 127.0.0.1 that
// answers the routes the path migration (005) and the cloud API helpers (014) call, from state
// seeded by a data file and kept in memory. Not the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudDocs
{
    public class CloudDocsServer : IDisposable
    {
        public class Seed
        {
            public string Token { get; set; }
            public List<Hub> Hubs { get; set; }
        }

        public class Hub
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public List<Project> Projects { get; set; }
        }

        public class Project
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string RootFolder { get; set; }
            public List<FolderRec> Folders { get; set; }
            public List<ItemRec> Items { get; set; }
        }

        public class FolderRec
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Parent { get; set; }
        }

        public class ItemRec
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Folder { get; set; }
            public string Type { get; set; }
            public int Version { get; set; }
            public long Size { get; set; }
            public DateTime LastModified { get; set; }
        }

        private readonly Seed _state;
        private readonly List<JObject> _hooks = new List<JObject>();
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();

        public string BaseUrl { get; }

        public CloudDocsServer(int port, string dataFile)
        {
            // The hubs, projects, folders and items come only from the seed file, and every change
            // afterwards lives in memory. A restart therefore drops the published versions and the
            // registered web-hooks, unlike the hosted service, which keeps them.
            _state = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(dataFile));
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Handle(HttpListenerContext ctx)
        {
            int status;
            JToken body;
            try
            {
                string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string[] seg = ctx.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                lock (_lock)
                {
                    status = Route(ctx.Request, seg, text, out body);
                }
            }
            catch (Exception e)
            {
                status = 400;
                body = Error(400, e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/vnd.api+json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private int Route(HttpListenerRequest req, string[] seg, string text, out JToken body)
        {
            string route = string.Join("/", seg);
            string method = req.HttpMethod;

            // The web-hook relay takes plain text and no token.
            if (method == "POST" && route == "Updates/Index") return Ok(ProjectUpdates(text, req.QueryString["dateAfter"]), out body);
            if (method == "POST" && route == "ModelUpdates/Index") return Ok(new JArray(_hooks.Where(h => (string)h["projectId"] == text.Trim())), out body);
            if (method == "POST" && route == "ModelUpdates/Create") return Ok(CreateHook(JObject.Parse(text)), out body);

            // Only the single token from the seed file is accepted, and it never expires. The real
            // API takes the bearer tokens issued by its OAuth sign-in, and those run out.
            if (req.Headers["Authorization"] != "Bearer " + _state.Token)
            {
                body = Error(401, "The bearer token is missing or not valid.");
                return 401;
            }

            // project/v1/hubs/{hub}/projects/{project}[/topFolders]
            if (method == "GET" && seg.Length >= 6 && seg[0] == "project" && seg[2] == "hubs" && seg[4] == "projects")
            {
                var hub = _state.Hubs.FirstOrDefault(h => h.Id == seg[3]);
                var project = hub?.Projects.FirstOrDefault(p => p.Id == seg[5]);
                if (project == null) return NotFound(out body);
                if (seg.Length == 6) return Ok(new JObject { ["data"] = ProjectJson(hub, project) }, out body);
                if (seg.Length == 7 && seg[6] == "topFolders")
                    return Ok(new JObject { ["data"] = new JArray(project.Folders.Where(f => f.Parent == project.RootFolder).Select(FolderJson)) }, out body);
                return NotFound(out body);
            }

            // data/v1/projects/{project}/...
            if (seg.Length >= 5 && seg[0] == "data" && seg[2] == "projects")
            {
                var project = _state.Hubs.SelectMany(h => h.Projects).FirstOrDefault(p => p.Id == seg[3]);
                if (project == null) return NotFound(out body);
                if (method == "GET" && seg[4] == "folders" && seg.Length >= 6)
                {
                    var folder = project.Folders.FirstOrDefault(f => f.Id == seg[5]);
                    if (seg.Length == 7 && seg[6] == "parent") folder = project.Folders.FirstOrDefault(f => f.Id == folder?.Parent);
                    if (folder == null || seg.Length > 7) return NotFound(out body);
                    return Ok(new JObject { ["data"] = FolderJson(folder) }, out body);
                }
                if (method == "GET" && seg[4] == "items" && seg.Length == 7 && seg[6] == "tip")
                {
                    var item = project.Items.FirstOrDefault(i => i.Id == seg[5]);
                    if (item == null) return NotFound(out body);
                    return Ok(new JObject { ["data"] = VersionJson(item) }, out body);
                }
                if (method == "POST" && seg[4] == "commands" && seg.Length == 5) return Command(project, JObject.Parse(text), out body);
            }
            return NotFound(out body);
        }

        /// <summary>
        /// C4RModelPublish publishes each named model: a new version, modified now.
        /// </summary>
        private int Command(Project project, JObject request, out JToken body)
        {
            string type = (string)request.SelectToken("data.attributes.extension.type");
            var ids = request.SelectToken("data.relationships.resources.data")?.Select(r => (string)r["id"]).ToList() ?? new List<string>();
            if (type != "commands:autodesk.bim360:C4RModelPublish")
            {
                body = Error(400, "Unknown command " + type);
                return 400;
            }
            var items = ids.Select(id => project.Items.FirstOrDefault(i => i.Id == id)).ToList();
            if (items.Count == 0 || items.Any(i => i == null)) return NotFound(out body);
            foreach (var item in items)
            {
                // A publish here only raises the version number and stamps the current time within
                // the same request, and no model content stands behind the new version. For
                // example, an item at version 3 moves to 4, so its tip id then ends in
                // "?version=4". The real command publishes an actual new version of the model.
                item.Version++;
                item.LastModified = DateTime.UtcNow;
            }
            body = new JObject
            {
                ["jsonapi"] = new JObject { ["version"] = "1.0" },
                ["data"] = new JObject
                {
                    ["type"] = "commands",
                    ["id"] = Guid.NewGuid().ToString(),
                    ["attributes"] = new JObject { ["status"] = "committed", ["extension"] = new JObject { ["type"] = type, ["version"] = "1.0.0" } },
                    ["relationships"] = new JObject { ["resources"] = new JObject { ["data"] = new JArray(items.Select(i => new JObject { ["type"] = "items", ["id"] = i.Id })) } }
                }
            };
            return 200;
        }

        /// <summary>
        /// The projects named in the body (comma or line separated) with their last change, those
        /// changed on or after dateAfter only when it is given.
        /// </summary>
        private JArray ProjectUpdates(string text, string dateAfter)
        {
            var names = text.Split(new[] { ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
            DateTime after = dateAfter == null ? DateTime.MinValue : DateTime.Parse(dateAfter);
            var result = new JArray();
            foreach (var project in _state.Hubs.SelectMany(h => h.Projects).Where(p => names.Contains(p.Id) && p.Items.Count > 0))
            {
                DateTime last = project.Items.Max(i => i.LastModified).ToUniversalTime();
                if (last.Date >= after.Date) result.Add(new JObject { ["projectId"] = project.Id, ["lastModified"] = last.ToString("o") });
            }
            return result;
        }

        private JObject CreateHook(JObject request)
        {
            var hook = new JObject
            {
                ["id"] = Guid.NewGuid().ToString(),
                ["projectId"] = request["projectId"],
                ["folderUrn"] = request["folderUrn"],
                ["event"] = request["event"],
                ["status"] = "active",
                ["callbackUrl"] = BaseUrl + "/Updates/Index"
            };
            _hooks.Add(hook);
            return hook;
        }

        private static JObject ProjectJson(Hub hub, Project p)
        {
            return new JObject
            {
                ["type"] = "projects",
                ["id"] = p.Id,
                ["attributes"] = new JObject { ["name"] = p.Name },
                ["relationships"] = new JObject
                {
                    ["hub"] = new JObject { ["data"] = new JObject { ["type"] = "hubs", ["id"] = hub.Id } },
                    ["rootFolder"] = new JObject { ["data"] = new JObject { ["type"] = "folders", ["id"] = p.RootFolder } }
                }
            };
        }

        private static JObject FolderJson(FolderRec f)
        {
            var json = new JObject
            {
                ["type"] = "folders",
                ["id"] = f.Id,
                ["attributes"] = new JObject { ["name"] = f.Name, ["displayName"] = f.Name, ["extension"] = new JObject { ["type"] = "folders:autodesk.bim360:Folder" } }
            };
            if (f.Parent != null) json["relationships"] = new JObject { ["parent"] = new JObject { ["data"] = new JObject { ["type"] = "folders", ["id"] = f.Parent } } };
            return json;
        }

        private static JObject VersionJson(ItemRec i)
        {
            return new JObject
            {
                ["type"] = "versions",
                ["id"] = i.Id.Replace("dm.lineage", "fs.file") + "?version=" + i.Version,
                ["attributes"] = new JObject
                {
                    ["name"] = i.Name,
                    ["displayName"] = i.Name,
                    ["versionNumber"] = i.Version,
                    ["storageSize"] = i.Size,
                    ["lastModifiedTime"] = i.LastModified.ToUniversalTime().ToString("o"),
                    ["extension"] = new JObject { ["type"] = i.Type.Replace("items:", "versions:") }
                },
                ["relationships"] = new JObject
                {
                    ["item"] = new JObject { ["data"] = new JObject { ["type"] = "items", ["id"] = i.Id } },
                    ["parent"] = new JObject { ["data"] = new JObject { ["type"] = "folders", ["id"] = i.Folder } }
                }
            };
        }

        private static int Ok(JToken result, out JToken body)
        {
            body = result;
            return 200;
        }

        private static int NotFound(out JToken body)
        {
            body = Error(404, "Not found.");
            return 404;
        }

        private static JObject Error(int status, string detail)
        {
            return new JObject { ["errors"] = new JArray(new JObject { ["status"] = status.ToString(), ["detail"] = detail }) };
        }
    }
}
