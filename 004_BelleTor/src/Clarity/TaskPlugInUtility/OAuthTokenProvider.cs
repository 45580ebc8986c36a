/*
 * Implements IAuthTokenManager for one OAuth identifier (default "BIM360") and an optional
 * project. It fetches tokens from the app server through ServerManagerFactory's OAuth manager and
 * asks that server to refresh them. Instances are created only by Get, which fails unless a valid
 * token can be fetched at once. A refresh first re-reads the token and skips the server call when
 * it is already fresh. Otherwise it asks for a refresh and waits for a token with a later expiry.
 * Any failed fetch sets HasInvalidToken. While a debugger is attached, TestAuthToken supplies a
 * fixed token that both fetch and refresh return.
 */
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.Proxies;
using Clarity.OAuth;
using Clarity.SysUtils;
using Clarity.TaskPlugInUtility;
using System;
using System.Diagnostics;

namespace Clarity.TaskPlugInUtility
{
    internal class OAuthTokenProvider : IAuthTokenManager
    {
        /// <summary>
        /// The lock is static, so refreshes from every instance in the process run one at a time,
        /// even for different projects.
        /// </summary>
        private static object _RefreshLock = new object();
        private Action<string, bool> _log;
        private string _projectId;
        private string _server;
        private string _tokenOverride;

        /// <summary>
        /// "UNKNOWN" is only used for display in PrintableInfo; the server queries use _projectId
        /// directly and treat empty as "no project".
        /// </summary>
        private string ProjectId
        {
            get
            {
                if (string.IsNullOrEmpty(_projectId))
                {
                    return "UNKNOWN";
                }

                return _projectId;
            }
        }

        private string _oAuthTokenIdentifier = "BIM360";

        /// <summary>
        /// The override is stored only while a debugger is attached; otherwise the call does
        /// nothing.
        /// </summary>
        public void TestAuthToken(string t)
        {
            if (Debugger.IsAttached)
            {
                _tokenOverride = t;
            }
        }

        public string OAuthTokenIdentifier
        {
            get
            {
                return _oAuthTokenIdentifier;
            }
        }

        /// <summary>
        /// NumberOfRetries is not read anywhere in this class.
        /// </summary>
        public int NumberOfRetries { get; set; } = 4;

        /// <summary>
        /// refreshAuthToken converts this to milliseconds as its wait limit; Get lowers it to 15.
        /// </summary>
        public int WaitTimeInSeconds { get; set; } = 60;  // allow remote workers time to refresh tokens
        /// <summary>
        /// This is set on every failed fetch and never cleared by this class.
        /// </summary>
        public bool HasInvalidToken { get; private set; }

        public bool GenerateTokenThroughWeb
        {
            get
            {
                return true;
            }
        }

        public bool IsPrimary
        {
            get
            {
                return true;
            }
        }

        public int TokenIdentifier
        {
            get
            {
                return -1;
            }
        }

        private TaskServerContracts.TaskServerProcessingTypes _serverType = TaskServerContracts.TaskServerProcessingTypes.ClarityWindowsTaskServer;

        public string PrintableInfo
        {
            get
            {
                return OAuthTokenIdentifier + " Token for Server:" + _server + " ProjectId:" + ProjectId;
            }
        }

        /// <summary>
        /// The constructor is private, so instances come only from Get, which also checks the
        /// token.
        /// </summary>
        private OAuthTokenProvider(string server, Action<string, bool> log, string ProjectId, string oAuthIdent)
        {
            _oAuthTokenIdentifier = oAuthIdent;
            this._server = server;
            _log = log;
            this._projectId = ProjectId;
            if (string.IsNullOrEmpty(ProjectId))
            {
                log("No project supplied for token " + this._oAuthTokenIdentifier + ": Using Default.", true);
            }
        }

        public static IAuthTokenManager Get(string server, Action<string, bool> log, string ProjectId, string oAuthIdent)
        {
            var ident = new OAuthTokenProvider(server, log, ProjectId, oAuthIdent);
            // With 15 seconds, a refresh waits about 15 000 ms for the server before timing out.
            ident.WaitTimeInSeconds = 15;

            OAuthTokenProvider api = ident;
            if (api == null)
            {
                throw new ApplicationException("Error accessing Clarity " + oAuthIdent + " oAuth Api.");
            }
            // GetAuthToken passes msg=true, so the first fetch also logs who authenticated the
            // token.
            var curToken = api.GetAuthToken();
            if (!curToken.Success)
            {
                throw new ApplicationException("No " + oAuthIdent + " token in database.");
            }
            if (!curToken.Token.IsValid)
            {
                throw new ApplicationException("No valid " + oAuthIdent + " oAuth token found for project " + ProjectId + "!");
            }
            return api;
        }

        /// <summary>
        /// Ask Clarity app server for most recent available token.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public OAuthToken getLatestAuthToken(bool msg = false)
        {
            if (!string.IsNullOrEmpty(_tokenOverride))
            {
                // The override token has no refresh token and expires 60 minutes from now in local
                // time.
                return new OAuthToken(_tokenOverride, "", "app4zalbevio", DateTime.Now + TimeSpan.FromMinutes(60));
            }
            try
            {
                IOAuthTokenProvider api = ServerManagerFactory.GetOAuthManager(_server, _serverType);

                AccessTokenInfo authToken = null;
                // With no project, the identifier-wide token is requested; otherwise the project's
                // own token is requested.
                if (string.IsNullOrEmpty(_projectId))
                {
                    authToken = api.GetOAuthToken(OAuthTokenIdentifier);
                }
                else
                {
                    authToken = api.GetOAuthTokenForProject(_projectId, OAuthTokenIdentifier);
                }

                // An empty access token counts as invalid: it is logged in the task, the flag is
                // set, and null is returned.
                if (string.IsNullOrEmpty(authToken.AccessToken))
                {
                    log(OAuthTokenIdentifier + " auth token is not valid.", true);
                    HasInvalidToken = true;
                    return null;
                }

                if (msg && !string.IsNullOrEmpty(authToken.AuthenticatedBy))
                {
                    log(OAuthTokenIdentifier + " Oauth token: authenticated by " + authToken.AuthenticatedBy + ", project '" + _projectId + "'", false);
                }
                return new OAuthToken(authToken.AccessToken, authToken.RefreshToken, authToken.Additional, authToken.ExpireDate);
            }
            catch (Exception ex)
            {
                // Only the short message is shown in the task; the full exception goes to the log
                // alone.
                log(OAuthTokenIdentifier + " auth token is not valid. ", true);
                log(OAuthTokenIdentifier + " auth token is not valid. Details: " + ex.ToString(), false);
                this.HasInvalidToken = true;
            }
            return null;
        }

        internal TokenRequestResult refreshAuthToken(IAuthToken t)
        {
            if (!string.IsNullOrEmpty(_tokenOverride))
            {
                TokenRequestResult r = new TokenRequestResult();
                r.Token = new OAuthToken(_tokenOverride, "", "app4zalbevio", DateTime.Now + TimeSpan.FromMinutes(60));
                r.Success = true;
                return r;

            }
            try
            {
                // Holding the lock means a second caller waits. Its getLatestAuthToken then
                // usually sees the token that the first caller already refreshed, so it returns at
                // the expiry check below without asking the server again.
                lock (_RefreshLock)
                {
                    // Request a new oAuth Token from app server...
                    var newToken = this.getLatestAuthToken();
                    if (newToken != null)
                    {
                        // A token with no refresh token is treated as long-lived. It is given an
                        // expiry 10 days ahead in UTC without contacting the server.
                        if (newToken.RefreshToken == null)
                        {
                            // its a long running token...
                            var nonExpiringToken = new OAuthToken(newToken.AccessToken, null, DateTime.UtcNow.AddDays(10));
                            log(string.Format("Long Running OAuth token for {0} Setting new Expiration date to:  {1:f})...", _serverType, nonExpiringToken.ExpireDate), false);
                            TokenRequestResult r = new TokenRequestResult();
                            r.Success = true;
                            r.Token = nonExpiringToken;
                            return r;
                        }
                        var delta = newToken.ExpireDate - DateTime.UtcNow;
                        // not expired - return new token for whoever requested...
                        if (DateTime.UtcNow < newToken.ExpireDate && delta.TotalMinutes > 5.0)
                        {
                            log(string.Format("Not expired anymore (New Expiration date: {0:f})... continuing.", newToken.ExpireDate), false);
                            TokenRequestResult r = new TokenRequestResult();
                            r.Success = true;
                            r.Token = newToken;
                            return r;
                        }
                        log(string.Format("Refreshing OAuth Token (Expiration date : {0:f})...", newToken.ExpireDate), false);
                    }
                    else
                    {
                        log("Refreshing NEW OAuth Token", false);
                    }

                    // The server performs the refresh asynchronously, so the newer token appears
                    // later through getLatestAuthToken.
                    IOAuthTokenProvider api = ServerManagerFactory.GetOAuthManager(_server, _serverType);
                    if (string.IsNullOrEmpty(_projectId))
                    {
                        log($"Refreshing {OAuthTokenIdentifier} OAuth Token...", false);
                        api.RefreshOAuthToken(_oAuthTokenIdentifier);
                    }
                    else
                    {
                        log("Refreshing " + OAuthTokenIdentifier + " OAuth Token for Project " + _projectId + "...", false);
                        api.RefreshOAuthTokenForProject(_projectId, _oAuthTokenIdentifier);
                    }

                    // refreshing oAuth tokens async, so have to wait until its complete...
                    AsyncWaiter.Wait(Convert.ToInt32(WaitTimeInSeconds * 1000), () => { return checkLatestAuthToken(newToken) != null ? true : false; }, m => { this.log(m, false); }, "refreshed " + OAuthTokenIdentifier + " oAuth token", 2000);
                    // This checks again after the wait because the waiter's outcome is not
                    // captured. A null result raises a timeout, which the catch below turns into
                    // Success=false.
                    var token = checkLatestAuthToken(newToken);

                    if (token == null)
                    {
                        throw new ApplicationException("Refresh " + OAuthTokenIdentifier + " Token timeout");
                    }

                    log(string.Format("Refresh token sucess (New Expiration date: {0:f})... continuing.", token.ExpireDate), false);
                    TokenRequestResult r2 = new TokenRequestResult();
                    r2.Success = true;
                    r2.Token = token;
                    return r2;
                }
            }
            catch (Exception ex)
            {
                // Every refresh exception is logged outside the task view and reported as a failed
                // result.
                log(OAuthTokenIdentifier + " auth refresh failed. " + ex.ToString(), false);
            }

            TokenRequestResult r3 = new TokenRequestResult();
            r3.Success = false;
            r3.Token = null;
            return r3;
        }

        /// <summary>
        /// Retrieves the most updated oAuth token value, so we can compare to other existing tokens.
        /// </summary>
        /// <param name="priorToken"></param>
        /// <returns></returns>
        private OAuthToken checkLatestAuthToken(OAuthToken priorToken)
        {
            var tokenHolder = this.getLatestAuthToken();
            if (tokenHolder == null) return null;
            if (priorToken == null) return tokenHolder;

            if (tokenHolder.AccessToken != priorToken.AccessToken)
            {
                _log("Comparing the prior token to a DIFFERENT token aquired from api.", false);
            }
            else
            {
                _log("Comparing the prior token to the SAME token aquired from api.", false);
            }
            string log = "Comparing Expiration Dates:";
            log += string.Format(" => Old Expiration date: {0:f}", priorToken.ExpireDate);
            log += string.Format(" => New Expiration date: {0:f}", tokenHolder.ExpireDate);
            _log(log, false);

            // if the date expiring is further in the future, then its been refreshed
            return tokenHolder.ExpireDate > priorToken.ExpireDate ? tokenHolder : null;
        }

        private void log(string v, bool showInTask)
        {
            if (_log != null) _log(v, showInTask);
        }

        public IAuthResult SaveAuthToken(IAuthToken t)
        {
            // Nothing is stored: the result always reports failure and echoes back the token it
            // was given.
            TokenRequestResult r = new TokenRequestResult();
            r.Success = false;
            r.Token = t;
            return r;
        }

        public IAuthResult GetAuthToken()
        {
            var latestToken = this.getLatestAuthToken(true);
            if (latestToken != null)
            {
                TokenRequestResult r = new TokenRequestResult();
                r.Success = true;
                // The token is copied into a new OAuthToken, so the result does not share the
                // fetched instance.
                r.Token = new OAuthToken(latestToken.AccessToken, latestToken.RefreshToken, latestToken.Additional, latestToken.ExpireDate);
                return r;
            }
            else
            {
                TokenRequestResult r = new TokenRequestResult();
                r.Success = false;
                r.Token = null;
                return r;
            }
        }

        /// <summary>
        /// This is the public entry for a refresh; currentToken is passed on but not used by
        /// refreshAuthToken.
        /// </summary>
        public IAuthResult RefreshAuthToken(IAuthToken currentToken)
        {
            return refreshAuthToken(currentToken);
        }
    }
}
