// Cloud task service stand-in (not the product's service): answers, on 127.0.0.1, the JSON routes
// that the core's cloud task manager calls (sign-in, task server registration, available tasks,
// claims, status changes, task logs and artifact uploads), from tasks seeded from a JSON file and
// kept in memory; uploaded files are written under an uploads folder.
// Usage: mono CloudTaskService.exe <port> [data-file] [uploads-folder]
// The task server finds it through ClarityCloudLocationUrl (http://127.0.0.1:<port>/) in its settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudTaskServiceStandIn
{
	public class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("Usage: CloudTaskService.exe <port> [data-file] [uploads-folder]");
				return 2;
			}
			var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CloudTaskService.json");
			var uploads = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "CloudTaskServiceUploads");
			// Tasks, API keys and the tenant name come only from the data file. Registered task
			// servers, tokens and task changes are kept in memory and vanish when the process
			// stops, unlike a hosted service, which keeps them.
			var server = new Program(JObject.Parse(File.ReadAllText(dataFile)), port, uploads);
			server.Start();
			Console.WriteLine("Cloud task service stand-in listening on " + server.BaseAddress + " (Ctrl+C to stop)");
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}

		private readonly HttpListener _listener = new HttpListener();
		private readonly JObject _data;
		private readonly Dictionary<string, DateTime> _tokens = new Dictionary<string, DateTime>();
		private readonly List<JObject> _servers = new List<JObject>();
		private readonly object _lock = new object();

		public string BaseAddress { get; }

		public string UploadFolder { get; }

		/// <summary>The tasks, with their status, logs and claims as the task servers left them.</summary>
		public IList<JObject> Tasks { get; }

		public Program(JObject data, int port, string uploadFolder)
		{
			_data = data;
			Tasks = ((JArray)data["Tasks"] ?? new JArray()).Cast<JObject>().ToList();
			UploadFolder = uploadFolder;
			BaseAddress = "http://127.0.0.1:" + port + "/";
			_listener.Prefixes.Add(BaseAddress);
		}

		public void Start()
		{
			_listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public void Stop() => _listener.Close();

		public JObject Task(int id) => Tasks.FirstOrDefault(t => (int)t["Id"] == id);

		private void Listen()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				byte[] body;
				using (var ms = new MemoryStream())
				{
					context.Request.InputStream.CopyTo(ms);
					body = ms.ToArray();
				}
				int status;
				object result;
				lock (_lock)
					status = Route(context.Request, body, out result);
				response.StatusCode = status;
				if (status == 200 && context.Request.Url.AbsolutePath.EndsWith("/Authenticate", StringComparison.OrdinalIgnoreCase))
					response.Headers.Add("x-authenticated-tenant-name", (string)_data["Tenant"]);
				if (result != null)
				{
					var bytes = Encoding.UTF8.GetBytes(result is string s ? s : JsonConvert.SerializeObject(result));
					response.ContentType = "application/json";
					response.OutputStream.Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception ex)
			{
				response.StatusCode = 500;
				var bytes = Encoding.UTF8.GetBytes(ex.Message);
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			finally
			{
				response.Close();
			}
		}

		private int Route(HttpListenerRequest request, byte[] body, out object result)
		{
			result = null;
			var path = request.Url.AbsolutePath.Trim('/').Split('/');
			var method = request.HttpMethod;

			if (method == "POST" && Is(path, "Authentication", "Authenticate"))
				return Authenticate(JObject.Parse(Encoding.UTF8.GetString(body)), out result);
			if (!Authorized(request))
				return 401;

			if (path[0].Equals("TaskServer", StringComparison.OrdinalIgnoreCase))
				return TaskServer(method, path.Length > 1 ? path[1] : null, body, out result);
			if (method == "GET" && Is(path, "Task", "Available"))
			{
				result = new { Data = Tasks.Where(t => (string)t["Status"] == "New").ToList() };
				return 200;
			}
			if (method == "GET" && Is(path, "Task", "Assigned"))
			{
				result = Tasks.Where(t => (string)t["Status"] == "Claimed" || (string)t["Status"] == "InProgress").ToList();
				return 200;
			}
			if (method == "PUT" && Is(path, "Task", "Claim"))
				return Claim(JObject.Parse(Encoding.UTF8.GetString(body)), out result);
			if (method == "POST" && Is(path, "Status", "TaskLog"))
				return TaskLog(JObject.Parse(Encoding.UTF8.GetString(body)), out result);
			if (method == "PUT" && path.Length == 3 && path[0] == "Status")
				return SetStatus(path[1], int.Parse(path[2]), body);
			if (method == "POST" && path[0] == "Upload" && path.Length >= 2)
				return Upload(path[1], path.Length > 2 && path[2] == "Chunk", request, body);
			return 404;
		}

		/// <summary>A field of a request body, whatever the case of its name.</summary>
		private static JToken Get(JObject o, string name) => o.GetValue(name, StringComparison.OrdinalIgnoreCase);

		private static bool Is(string[] path, string first, string second)
			=> path.Length == 2 && path[0].Equals(first, StringComparison.OrdinalIgnoreCase) && path[1].Equals(second, StringComparison.OrdinalIgnoreCase);

		private int Authenticate(JObject request, out object result)
		{
			result = null;
			var keys = (JObject)_data["ApiKeys"];
			var key = (string)Get(request, "ApiKey");
			if (key == null || keys?[key] == null || (string)keys[key] != (string)Get(request, "ApiSecret"))
				return 401;
			var token = Guid.NewGuid().ToString("N");
			var expires = DateTime.Now.AddHours(1);
			_tokens[token] = expires;
			result = new { accessToken = token, expires = expires.ToString("o") };
			return 200;
		}

		private bool Authorized(HttpListenerRequest request)
		{
			var header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Bearer "))
				return false;
			return _tokens.TryGetValue(header.Substring(7), out var expires) && expires > DateTime.Now;
		}

		private int TaskServer(string method, string id, byte[] body, out object result)
		{
			result = null;
			if (method == "GET")
			{
				result = id == null ? _servers : _servers.Where(s => (string)s["externalId"] == id).ToList();
				return 200;
			}
			var server = JObject.Parse(Encoding.UTF8.GetString(body));
			if (method == "POST")
				server["externalId"] = Guid.NewGuid().ToString();
			else if (method == "PUT" && id != null)
			{
				_servers.RemoveAll(s => (string)s["externalId"] == id);
				server["externalId"] = id;
			}
			else
				return 405;
			// As the service lists it back: with the task types it registered.
			server["TaskServerData"] = new JObject { ["TaskDefinitions"] = new JArray(((JArray)Get(server, "TaskDefinitions") ?? new JArray()).Select(Definition)) };
			_servers.Add(server);
			result = server;
			return 200;
		}

		/// <summary>A registered task type as the service lists it: category, platform and file type as its enum names.</summary>
		private static JObject Definition(JToken token)
		{
			var d = (JObject)token;
			string Pick(string value, string fallback, params string[] names)
				=> names.FirstOrDefault(n => string.Equals(n, value, StringComparison.OrdinalIgnoreCase)) ?? fallback;
			var category = new string(((string)Get(d, "category") ?? "").Where(char.IsLetter).ToArray());
			var platforms = ((JArray)Get(d, "platforms") ?? new JArray()).Select(p => (string)p).ToList();
			var extension = ((JArray)Get(d, "extensions") ?? new JArray()).Select(p => (string)p).FirstOrDefault(e => !string.IsNullOrEmpty(e));
			return new JObject
			{
				["TaskType"] = Get(d, "taskType"),
				["TaskDisplayName"] = Get(d, "taskDisplayName"),
				["Category"] = Pick(category, "Custom", "Collaboration", "Custom", "Data", "Management", "PrintExport", "Synchronization", "ModelHealthMetrics"),
				["ConfigHeader"] = Get(d, "configHeader"),
				["Platforms"] = platforms.Contains("HYBRID") ? "Hybrid" : Pick(platforms.FirstOrDefault(), "Revit", "Cloud", "Revit", "Windows"),
				["Extensions"] = Pick(extension?.TrimStart('.'), "Empty", "Dst", "Dwg", "Rvt"),
			};
		}

		/// <summary>Grants the tasks that are still new, and answers with their ids.</summary>
		private int Claim(JObject request, out object result)
		{
			var granted = new List<int>();
			foreach (var id in ((JArray)Get(request, "TasksIds") ?? new JArray()).Select(i => (int)i))
			{
				var task = Task(id);
				if (task == null || (string)task["Status"] != "New")
					continue;
				task["Status"] = "Claimed";
				task["TaskProcessId"] = Get(request, "ProcessId");
				granted.Add(id);
			}
			result = granted;
			return 200;
		}

		private static readonly string[] Statuses = { "New", "InProgress", "Errored", "Skipped", "PostProcess", "Cancelling", "Cancelled" };

		private int SetStatus(string status, int id, byte[] body)
		{
			var task = Task(id);
			if (task == null)
				return 404;
			if (!Statuses.Contains(status))
				return 400;
			task["Status"] = status;
			if (status == "Errored" && body.Length > 0)
			{
				var error = JObject.Parse(Encoding.UTF8.GetString(body));
				task["ErrorMessage"] = Get(error, "ErrorMessage");
				task["ErrorType"] = Get(error, "ErrorType");
			}
			return 200;
		}

		private int TaskLog(JObject request, out object result)
		{
			result = null;
			var id = (int)Get(request, "CurrentTaskId");
			var task = Task(id);
			if (task == null)
				return 404;
			var logs = (JArray)task["Logs"] ?? (JArray)(task["Logs"] = new JArray());
			logs.Add(Get(request, "LogEntry"));
			var status = (string)task["Status"];
			result = new { TaskId = id, IsCanceled = status == "Cancelling" || status == "Cancelled" };
			return 200;
		}

		/// <summary>
		/// Stores an uploaded file under uploads/{taskId}; a chunk (headers Content-Range
		/// "bytes a-b/n", Part, PartCount) is written at its offset into the file.
		/// </summary>
		private int Upload(string taskId, bool chunk, HttpListenerRequest request, byte[] body)
		{
			if (Task(int.Parse(taskId)) == null)
				return 404;
			string fileName;
			var content = MultipartFile(request.ContentType, body, out fileName);
			if (content == null)
				return 400;
			var folder = Path.Combine(UploadFolder, taskId);
			Directory.CreateDirectory(folder);
			// Uploads land on this machine's disk under the uploads folder and the task id, rather
			// than in cloud storage. The Part and PartCount headers are never read, and a chunk is
			// placed by the start of its Content-Range alone.
			var target = Path.Combine(folder, Path.GetFileName(fileName ?? "upload.bin"));
			if (!chunk)
			{
				File.WriteAllBytes(target, content);
				return 200;
			}
			var range = request.Headers["Content-Range"];
			if (range == null || !range.StartsWith("bytes "))
				return 400;
			var start = long.Parse(range.Substring(6).Split('-')[0]);
			using (var fs = new FileStream(target, start == 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.Write))
			{
				fs.Position = start;
				fs.Write(content, 0, content.Length);
			}
			return 200;
		}

		/// <summary>The first file part of a multipart/form-data body.</summary>
		internal static byte[] MultipartFile(string contentType, byte[] body, out string fileName)
		{
			fileName = null;
			var text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
			var boundary = contentType?.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("boundary="))?.Substring(9).Trim('"');
			if (string.IsNullOrEmpty(boundary))
			{
				// Without a boundary in the header, the body's first line names it.
				var firstLine = text.Split(new[] { "\r\n" }, StringSplitOptions.None)[0];
				if (!firstLine.StartsWith("--"))
					return null;
				boundary = firstLine.Substring(2);
			}
			var delimiter = "--" + boundary;
			var start = text.IndexOf(delimiter, StringComparison.Ordinal);
			while (start >= 0)
			{
				var headersEnd = text.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
				if (headersEnd < 0)
					return null;
				var headers = text.Substring(start, headersEnd - start);
				var next = text.IndexOf("\r\n" + delimiter, headersEnd, StringComparison.Ordinal);
				if (next < 0)
					return null;
				var marker = headers.IndexOf("filename=", StringComparison.OrdinalIgnoreCase);
				if (marker >= 0)
				{
					var name = headers.Substring(marker + 9).Split(new[] { ';', '\r' })[0].Trim().Trim('"');
					fileName = name;
					var content = new byte[next - headersEnd - 4];
					Array.Copy(body, headersEnd + 4, content, 0, content.Length);
					return content;
				}
				start = next + 2;
			}
			return null;
		}
	}
}
