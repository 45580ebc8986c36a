/*
 * Sends a plain-text POST to the client site host and reports whether it answered 200 OK.
 * GetWebHookResults builds a RestSharp client for WebHookConsts.ClientSiteHost and can append a
 * dateAfter query built from the last scan time. It executes the request and hands the raw
 * response back through the ref parameter. Logging of the request and response depends on the flag
 * given to the constructor.
 */
using System;
using System.Net;
using System.Reflection;
using Clarity.SkyScraperApiProxy;
using log4net;
using RestSharp;

namespace Clarity.SkyScraperApiProxy
{
    public class WebHookReqResults
    {
        static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected HTTPClientRequest _reqRespHelper;

        public WebHookReqResults(bool enableVerboseReqResponseLogging)
        {
            _reqRespHelper = new HTTPClientRequest { EnableVerboseLoggingOfRequestApis = enableVerboseReqResponseLogging };
        }

        /// <summary>
        /// Sends a notification about updates happening in BIM360 
        /// </summary>
        internal bool GetWebHookResults(string payload, string clientSiteReq, DateTime? dateTimeLastScanned, ref IRestResponse response)
        {
            try
            {
                // Read on every call, so a change to ClientSiteHost takes effect on the next
                // request.
                var clientHostRequest = WebHookConsts.ClientSiteHost;
                var client = new RestClient(clientHostRequest);

                var dateTimeWhenCalled = DateTime.Now;

                if (_reqRespHelper.EnableVerboseLoggingOfRequestApis)
                {
                    _log.InfoExt("Sending " + clientHostRequest + " request for modified projects " + payload);
                }

                // append query parameters to clientSiteReq
                var clientSiteReqWithParams = clientSiteReq;

                if (dateTimeLastScanned != null)
                {
                    DateTime timeLastScanned = (DateTime)dateTimeLastScanned;
                    // One day is subtracted before formatting, so dateAfter carries the calendar
                    // day before the last scan. ToShortDateString formats it with the current
                    // culture.
                    timeLastScanned = timeLastScanned.AddDays(-1);
                    string dateLastScanned = timeLastScanned.ToShortDateString();
                    clientSiteReqWithParams += $"?dateAfter={dateLastScanned}";
                }

                var request = new RestRequest(
                    clientSiteReqWithParams,
                    RestSharp.Method.POST); // the format for auth is only POST

                request.AddHeader(@"Content-Type", @"text/plain");
                request.AddParameter("text/plain", payload, ParameterType.RequestBody);

                // execute the http internal request.
                response = client.Execute(request);

                if (_reqRespHelper.EnableVerboseLoggingOfRequestApis)
                {
                    _log.InfoExt(HTTPClientRequest.FormatResponseShort("Received " + clientHostRequest + " Response", response));
                }

                // Only status 200 returns true. Any other status returns false, including 403,
                // which is also logged as a warning; the caller must inspect response to tell them
                // apart.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    _log.Warn("Request is forbidden.  No retry.", response.ErrorException);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the method returns false instead of
                // throwing. If Execute was never reached, response keeps the value it had on
                // entry.
                _log.ErrorExt("Uncaught error in request to project web hooks modification dates Api", ex);
            }

            return false;
        }
    }
}
