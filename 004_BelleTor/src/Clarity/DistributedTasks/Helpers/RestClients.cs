using System;
using System.Linq;
using System.Net;
using log4net;
using RestSharp;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// Base of the clients of the central server's REST routes, which lie under
	/// http(s)://{server}/CentralServerWebServices.
	/// </summary>
	public abstract class RestUrlHelper
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(RestUrlHelper));

		protected string _server;
		protected bool _secure;
		private RestClient _restClient;

		protected RestUrlHelper(string server, bool secure)
		{
			_server = server;
			_secure = secure;
		}

		/// <summary>The address of <paramref name="path"/> (e.g. "/REST/Task/12") on the server.</summary>
		public static string RestUrl(string server, bool secure, string path)
		{
			return (secure ? "https://" : "http://") + server + "/CentralServerWebServices" + path;
		}

		protected RestClient getRESTClient()
		{
			return _restClient ?? (_restClient = new RestClient(RestUrl(_server, _secure, "")));
		}

		/// <summary>Throws, after logging the reply, unless the reply has one of the acceptable statuses.</summary>
		protected void checkResponse(string requestName, RestRequest request, RestResponse response, params HttpStatusCode[] acceptable)
		{
			if (response.ResponseStatus == ResponseStatus.Completed && acceptable.Contains(response.StatusCode))
				return;
			var message = $"{requestName} Error: {response.Content ?? response.ErrorMessage} Status = {response.StatusCode}";
			log($"REST ERROR ON: {request.Method} {request.Resource}: {message}", response.ErrorException);
			throw new HttpStatusException(response.StatusCode, message);
		}

		protected virtual void log(string msg, Exception ex)
		{
			_log.Error(msg, ex);
		}
	}

	/// <summary>Base of the central server's clients that call both its REST routes and its SOAP services.</summary>
	public abstract class BaseServiceClient : RestUrlHelper
	{
		protected BaseServiceClient(string server, bool secure) : base(server, secure) { }
	}

	/// <summary>Thrown for a reply that is worth trying again (a busy or failing server).</summary>
	internal class TransientRetryException : Exception
	{
		public TransientRetryException() : base("The server asked for the request to be tried again.") { }
	}

	internal static class ContentCleaner
	{
		/// <summary>The reply's text as a log shows it: without markup, with runs of white space as one.</summary>
		public static string cleanupContent(string content)
		{
			if (string.IsNullOrEmpty(content))
				return string.Empty;
			var text = System.Text.RegularExpressions.Regex.Replace(content, "<[^>]*>", " ");
			return System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ").Trim();
		}
	}
}

namespace Clarity.DistributedTasks.ClarityCloud
{
	/// <summary>Base of the cloud service's clients (JSON over REST, with a Bearer token).</summary>
	internal abstract class CloudClientBase
	{
		/// <summary>Milliseconds that one upload request may take.</summary>
		public static int RequestTimeout = 10 * 60 * 1000;

		protected RestClient _restClient;

		protected abstract RestClient getRESTClient();

		protected abstract void log(string msg);

		protected abstract void log(string msg, Exception ex);

		/// <summary>Throws, after logging the reply, unless the reply has one of the acceptable statuses.</summary>
		protected void checkResponse(string requestName, RestRequest request, RestResponse response, params HttpStatusCode[] acceptable)
		{
			if (response.ResponseStatus == ResponseStatus.Completed && acceptable.Contains(response.StatusCode))
				return;
			var message = $"{requestName} Error: {response.Content ?? response.ErrorMessage} Status = {response.StatusCode}";
			log($"REST ERROR ON: {request.Method} {request.Resource}: {message}", response.ErrorException);
			throw new HttpStatusException(response.StatusCode, message);
		}

		/// <summary>As checkResponse, for a sign-in: a refusal says that the credentials were refused.</summary>
		protected void checkAuthorizationResponse(string requestName, RestRequest request, RestResponse response, params HttpStatusCode[] acceptable)
		{
			if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
			{
				log($"{requestName}: the cloud service refused the credentials ({response.StatusCode}).");
				throw new UnauthorizedAccessException($"{requestName}: the cloud service refused the credentials.");
			}
			checkResponse(requestName, request, response, acceptable);
		}
	}
}
