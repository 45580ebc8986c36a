/*
 * Obtains and refreshes OAuth tokens from a non-cloud task server through a generated OAuth
 * service client. GetOAuthManager resolves the server's host configuration and signs in with the
 * stored credentials before it builds a manager. Each token method creates a new service token and
 * then passes a client call through the inherited attemptCallWithRetry helper.
 */
using Clarity.DistributedTasks.Helpers;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.OAuthService;
using Clarity.DistributedTasks.Proxies;
using Clarity.Tasks.Helpers;
using log4net;
using RestSharp;
using System;
using System.Reflection;
using System.Security.Cryptography;

namespace Clarity.DistributedTasks
{
   internal class OAuthManager : ManagerBase, IOAuthTokenProvider
   {
      private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private OAuthServiceClient _client;

      public OAuthManager(string server, bool secure)
      {
         _client = ServiceClientFactory.CreateOAuth(server, secure);
      }

      /// <summary>
      /// When a host configuration is found, the manager targets config.HostName with its Secure
      /// flag, and an empty sign-in result throws SystemException. Without a configuration, it uses
      /// the given name, does not use a secure connection, and skips sign-in.
      /// </summary>
      public static IOAuthTokenProvider GetOAuthManager(string serverName, TaskServerContracts.TaskServerProcessingTypes serverType)
      {
         OAuthManager hk = null;
         //NOTE: Find the Real Host Name to be sure we are matching what we can...security wise...
         var config = HostConfig.GetHostConfig(serverName, m => _log.Info(m));
         if (config != null)
         {
            var manager = ServerManagerFactory.GetSecurityManager(config.HostName, config.Secure, serverType);
            var fipsenabled = manager.SetupFIPSFromServerManifest(config.HostName, config.UserName, config.Secure);
            if (string.IsNullOrEmpty(manager.SignIn(config, fipsenabled)))
               throw new SystemException("The Stored HostConfig appears to have incorrect credentials for " + config.HostName);

            hk = new OAuthManager(config.HostName, config.Secure);
         }
         else
         {
            hk = new OAuthManager(serverName, false);
         }
         return hk;
      }

      public AccessTokenInfo GetOAuthToken(string oAuthType)
      {
         // The inherited _token field is replaced on every call, so the object holds only the most
         // recent service token.
         _token = ServiceTokenHelper.GenerateServiceToken();

         var getToken = new GetOAuthDelegate<OAuthToken>(_client.GetOAuthToken);
         // The retry helper returns object, and the cast turns a result of any other type into
         // null before AccessTokenInfo receives it.
         return new AccessTokenInfo(attemptCallWithRetry(2, 100, getToken, new object[] { _token, oAuthType }) as OAuthToken);
      }

      public AccessTokenInfo GetOAuthTokenForProject(string projectId, string oAuthType)
      {
         _token = ServiceTokenHelper.GenerateServiceToken();

         var getToken = new GetOAuthForProjDelegate<OAuthToken>(_client.GetOAuthTokenForProject);
         return new AccessTokenInfo(attemptCallWithRetry(2, 100, getToken, new object[] { _token, projectId, oAuthType }) as OAuthToken);
      }

      public bool RefreshOAuthToken(string oAuthType)
      {
         _token = ServiceTokenHelper.GenerateServiceToken();

         var refresh = new RefreshDelegate<string>(_client.RefreshOAuthToken);
         // The unboxing cast throws if the retry helper returns null or a non-bool.
         return (bool)attemptCallWithRetry(2, 100, refresh, new object[] { _token, oAuthType });
      }

      public bool RefreshOAuthTokenForProject(string projectId, string oAuthType)
      {
         _token = ServiceTokenHelper.GenerateServiceToken();

         var refresh = new RefreshForProjDelegate<string>(_client.RefreshOAuthTokenForProject);
         return (bool)attemptCallWithRetry(2, 100, refresh, new object[] { _token, projectId, oAuthType });
      }

      /// <summary>
      /// These delegates let the client methods be passed to the retry helper together with an
      /// argument array ordered as token, then the string arguments.
      /// </summary>
      private delegate T GetOAuthDelegate<T>(string token, string s1);

      private delegate T GetOAuthForProjDelegate<T>(string token, string s1, string s2);

      private delegate bool RefreshDelegate<T>(string token, string s1);

      private delegate bool RefreshForProjDelegate<T>(string token, string s1, string s2);
   }
}
