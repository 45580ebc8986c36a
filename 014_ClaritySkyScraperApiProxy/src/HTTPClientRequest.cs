using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using RestSharp;

namespace Clarity.SkyScraperApiProxy
{
    /// <summary>
    /// Sends requests to the cloud document API with a bearer token. A rate-limited answer (429) is
    /// sent again after its Retry-After delay (15 s without one) and a timed-out request again with
    /// the longer timeout, at most MAX_REFRESH_RETRY more times.
    /// </summary>
    public class HTTPClientRequest
    {
        static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool EnableVerboseLoggingOfRequestApis { get; set; }

        /// <summary>
        /// The API address that request paths are appended to; runs here point it at the stand-in.
        /// </summary>
        public string BaseUrl { get; set; } = "https://developer.api.autodesk.com";

        /// <summary>
        /// True on a 2xx answer; the answer comes back through response either way.
        /// </summary>
        public bool SendPostRequest(string path, string token, string body, string contentType, ref IRestResponse response)
        {
            var request = new RestRequest(path, Method.POST);
            request.AddHeader("Authorization", "Bearer " + token);
            request.AddParameter(contentType, body, ParameterType.RequestBody);
            response = execute(request);
            return response.IsSuccessful;
        }

        public bool SendGetRequest(string path, string token, ref IRestResponse response)
        {
            var request = new RestRequest(path, Method.GET);
            request.AddHeader("Authorization", "Bearer " + token);
            response = execute(request);
            return response.IsSuccessful;
        }

        private IRestResponse execute(RestRequest request)
        {
            var client = new RestClient(BaseUrl);
            request.Timeout = HTTPClientRequestConsts.defaultTimeout;
            IRestResponse response = null;
            for (int attempt = 0; attempt <= HTTPClientRequestConsts.MAX_REFRESH_RETRY; attempt++)
            {
                if (EnableVerboseLoggingOfRequestApis)
                {
                    _log.InfoExt("Sending " + request.Method + " " + BaseUrl + request.Resource);
                }
                response = client.Execute(request);
                if (EnableVerboseLoggingOfRequestApis)
                {
                    _log.InfoExt(FormatResponseShort("Received response", response));
                }

                if ((int)response.StatusCode == HTTPClientRequestConsts.HTTPStatusCode429)
                {
                    var retryAfter = response.Headers.FirstOrDefault(h => h.Name == "Retry-After")?.Value?.ToString();
                    int seconds = int.TryParse(retryAfter, out var s) ? s : HTTPClientRequestConsts.defaultRetryInSeconds;
                    _log.InfoExt("Rate limited; sending again in " + seconds + " s.");
                    Thread.Sleep(seconds * 1000);
                }
                else if (response.ResponseStatus == ResponseStatus.TimedOut)
                {
                    request.Timeout = HTTPClientRequestConsts.secondTryTimeout;
                }
                else
                {
                    break;
                }
            }
            return response;
        }

        /// <summary>
        /// One line for the log: the message, the status, the address and the start of the content.
        /// </summary>
        public static string FormatResponseShort(string message, IRestResponse response)
        {
            if (response == null)
            {
                return message + " (no response)";
            }
            string content = response.Content ?? "";
            if (content.Length > 500)
            {
                content = content.Substring(0, 500) + "...";
            }
            string text = message + " Status: " + (int)response.StatusCode + " " + response.StatusCode + ", Uri: " + response.ResponseUri + ", Content: " + content;
            return response.ErrorMessage == null ? text : text + ", Error: " + response.ErrorMessage;
        }
    }
}
