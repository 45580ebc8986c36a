/*
 * Turns a host and an SSL flag into Refit clients for the server's REST routes. Sign-in takes two
 * steps. AuthFromSecurityToken first trades a SOAP security token for a REST access token, and the
 * ClarityAuthProvider it returns is then passed to CreateClarity or CreateClaritySpaceAPI, whose
 * HTTP clients add a bearer header to every request through BearerHandler. The basic and journal
 * clients send no such header. The diagnostics client is rooted at a separately configured address
 * instead of the host. Each Create call builds a new HttpClient and handler, and nothing is cached
 * between calls.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using ClarityAPI.Diagnostics;
using ClarityAPI.Services;
using ClarityAPI.Space;
using ClaritySOAP.SecurityService;
using Refit;

namespace ClarityAPI
{
    /// <summary>
    /// Builds the Refit clients of the Clarity server's REST API, rooted at
    /// http(s)://host/CentralServerWebServices, and the REST sign-in they use.
    /// </summary>
    public static class ServiceFactory
    {
        public const string ServicesRoot = "/CentralServerWebServices";

        public static string GetBaseUrl(string host, bool useSSL)
        {
            // The host is pasted in unchanged. For example, host "srv" with useSSL false joins
            // "http", "://", "srv" and ServicesRoot, so a port may ride along in the host.
            return "http" + (useSSL ? "s" : "") + "://" + host + ServicesRoot;
        }

        /// <summary>Trades the SOAP security token of a signed-in user for the server's REST token.</summary>
        public static async Task<ClarityAuthProvider> AuthFromSecurityToken(string host, bool useSSL, string securityToken, string userName)
        {
            var client = ClaritySOAP.ClientFactory.CreateSecurity(host, useSSL);
            var header = new ClarityServiceHeader { UserName = userName, Token = securityToken, MachineName = Environment.MachineName };
            // The operation itself on a worker thread: Mono's WCF client reads the reply of the
            // Async twin of a message-contract operation under the twin's own wrapper name.
            var response = await Task.Run(() => ((SecuritySoap)client).GetRESTToken(new GetRESTTokenRequest(header, userName))).ConfigureAwait(false);
            // A null reply, a null result and an empty access token all count as a refused sign-in
            // and throw. A provider is therefore only ever returned with a token in it.
            var token = response?.GetRESTTokenResult;
            if (token == null || string.IsNullOrEmpty(token.AccessToken))
            {
                throw new UnauthorizedAccessException("The Clarity server " + host + " did not hand out a REST token for " + userName + ".");
            }
            // The refresh token and expiry are only stored. GetToken returns this same access
            // token for every request, and nothing here renews it.
            return new ClarityAuthProvider(host, userName, token.AccessToken, token.RefreshToken, token.Expires);
        }

        public static IClarityAPI CreateClarity(string host, bool useSSL, ClarityAuthProvider auth)
        {
            // Each call wraps a fresh HttpClient, so callers that want one client per server keep
            // the returned object.
            return RestService.For<IClarityAPI>(createHttpClient(GetBaseUrl(host, useSSL), auth));
        }

        public static IClaritySpaceAPI CreateClaritySpaceAPI(string host, bool useSSL, ClarityAuthProvider auth)
        {
            return RestService.For<IClaritySpaceAPI>(createHttpClient(GetBaseUrl(host, useSSL), auth));
        }

        public static IClarityBasicAPI CreateBasicClarity(string host, bool useSSL)
        {
            // With no provider there is no Authorization header, so only routes that answer
            // without a sign-in work through this client.
            return RestService.For<IClarityBasicAPI>(createHttpClient(GetBaseUrl(host, useSSL), null));
        }

        public static IClarityJournalAPI CreateClarityJournalAPI(string host, bool useSSL)
        {
            return RestService.For<IClarityJournalAPI>(createHttpClient(GetBaseUrl(host, useSSL), null));
        }

        /// <summary>
        /// The support service's address comes from the setting "ClarityAPI.DiagnosticsUrl" (appSettings)
        /// or the environment variable CLARITY_DIAGNOSTICS_URL.
        /// </summary>
        public static IClarityDiagnosticsAPI CreateClarityDiagnosticsAPI()
        {
            string url = DiagnosticsAddress;
            // Empty is treated like missing and stops here, instead of failing later when new Uri
            // is given an empty string.
            if (string.IsNullOrEmpty(url))
            {
                throw new ApplicationException("No address is set for sending diagnostics (ClarityAPI.DiagnosticsUrl / CLARITY_DIAGNOSTICS_URL).");
            }
            return RestService.For<IClarityDiagnosticsAPI>(createHttpClient(url, null));
        }

        public static string DiagnosticsAddress
        {
            get
            {
                string url = null;
                // A broken configuration file counts as a missing setting, so the environment
                // variable is still tried.
                try { url = ConfigurationManager.AppSettings["ClarityAPI.DiagnosticsUrl"]; } catch (ConfigurationErrorsException) { }
                // A non-empty appSettings value wins. The environment variable may itself be null,
                // which CreateClarityDiagnosticsAPI then rejects.
                return string.IsNullOrEmpty(url) ? Environment.GetEnvironmentVariable("CLARITY_DIAGNOSTICS_URL") : url;
            }
        }

        private static HttpClient createHttpClient(string baseUrl, ClarityAuthProvider auth)
        {
            HttpMessageHandler handler = new HttpClientHandler();
            if (auth != null)
            {
                // The bearer handler wraps the plain handler, so the header is set before the
                // request reaches the network.
                handler = new BearerHandler(auth, handler);
            }
            // Trailing slashes are trimmed so that Refit's routes, which begin with a slash, join
            // the base path without a doubled slash. A malformed baseUrl throws here in the Uri
            // constructor.
            return new HttpClient(handler) { BaseAddress = new Uri(baseUrl.TrimEnd('/')) };
        }

        private class BearerHandler : DelegatingHandler
        {
            private readonly ClarityAuthProvider _auth;

            public BearerHandler(ClarityAuthProvider auth, HttpMessageHandler inner) : base(inner)
            {
                _auth = auth;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The header is set on every send and overwrites any Authorization value already
                // on the request.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await _auth.GetToken(request, cancellationToken).ConfigureAwait(false));
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
