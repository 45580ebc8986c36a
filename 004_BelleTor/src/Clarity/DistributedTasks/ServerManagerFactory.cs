/*
 * Chooses the right implementation for each server service: task managers, key-value stores,
 * OAuth, security, worksets, alerts, project settings and task scheduling. The choice depends on
 * whether the server is a Clarity Cloud host. The cloud test checks the host configuration's
 * IsClarityCloud flag, or the literal name "claritycloud". Cloud branches usually need a
 * HostConfig and throw ApplicationException without one. Security managers are cached in a static
 * dictionary under a lock, so repeated lookups for the same server and processing type share one
 * authenticator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks.Interfaces;

namespace Clarity.DistributedTasks
{
   internal static class ServerManagerFactory
   {
      /// <summary>
      /// Keys come from GetSecurityLookup, so non-cloud hosts share one entry across processing
      /// types, while cloud hosts get one entry per type.
      /// </summary>
      private static readonly Dictionary<string, IServerAuthenticator> Security = new Dictionary<string, IServerAuthenticator>();

      /// <summary>
      /// "build01" maps to "BUILD01". A cloud name with ClarityRevitTaskServer maps to
      /// "CLARITYCLOUD_CLARITYREVITTASKSERVER".
      /// </summary>
      private static string GetSecurityLookup(string hostName, bool isNewHostConfig, TaskServerContracts.TaskServerProcessingTypes tsType)
      {
         if (!IsClarityCloud(hostName, isNewHostConfig))
            return hostName.ToUpper();
         else
            return hostName.ToUpper() + "_" + tsType.ToString().ToUpper();
      }

      public static bool IsClarityCloud(string serverName, Action<string> logF = null)
      {
         return IsClarityCloud(serverName, false, logF);
      }

      public static bool IsClarityCloud(string serverName, bool isNewHostConfig, Action<string> logF = null)
      {
         // For a new host the configuration is not consulted, so only the literal name
         // "claritycloud", in any case, makes it cloud.
         HostConfig hostConfig = isNewHostConfig ? null : HostConfig.GetHostConfig(serverName, logF);

         return (hostConfig != null && hostConfig.IsClarityCloud)
             || serverName.ToLower() == "claritycloud";
      }

      public static ITaskServer GetTaskManager(TaskServerConfig taskConfig, string hostNameLookup, string processorName, Action<int> taskCancellationAction)
      {
         // If taskConfig is null or no host matches, this falls back to the name-based overload,
         // passing the processor name with no log or cancellation action.
         var hosts = taskConfig?.HostConfigs.FirstOrDefault(h => h.IsSameMachine(hostNameLookup, true));
         if (hosts == null)
            return GetTaskManager(hostNameLookup, processorName, null, null);
         else
         {
            if (!hosts.IsClarityCloud)
               return TaskManager.GetTaskManager(hosts, processorName);
            else
               return ClarityCloud.CloudTaskManager.GetTaskManager(hosts, processorName, taskCancellationAction);
         }
      }

      public static IKeyValueStore GetKeyValueStoreManager(string server, TaskServerContracts.TaskServerProcessingTypes serverType)
      {
         var config = HostConfig.GetHostConfig(server);
         // The configuration is fetched before the cloud test. It is used only in the cloud
         // branch, where its absence throws.
         if (!IsClarityCloud(server))
            return KeyValueStoreFactory.GetKeyValueStoreManager(server);
         else
         {
            if (config != null)
               return ClarityCloud.CloudKeyValueStoreManager.GetCloudKeyValueStoreManager(server, serverType);

            throw new ApplicationException("Unable to find Clarity Cloud Config in order to get api credentials!");
         }
      }

      public static IOAuthTokenProvider GetOAuthManager(string server, TaskServerContracts.TaskServerProcessingTypes serverType)
      {
         var config = HostConfig.GetHostConfig(server);
         if (!IsClarityCloud(server))
            return OAuthManager.GetOAuthManager(server, serverType);
         else
         {
            if (config != null)
               return ClarityCloud.CloudOAuthManager.GetOAuthManager(server, serverType);

            throw new ApplicationException("Unable to find Clarity Cloud Config in order to get api credentials!");
         }
      }

      public static ITaskServer GetTaskManager(string server, string processorName = "ClarityRevitTaskServer", Action<string> logF = null, Action<int> taskCancellationAction = null)
      {
         var config = HostConfig.GetHostConfig(server, logF);
         if (!IsClarityCloud(server))
            return TaskManager.GetTaskManager(server, processorName, logF);
         else
         {
            if (config != null)
               return ClarityCloud.CloudTaskManager.GetTaskManager(config, processorName, taskCancellationAction);

            throw new ApplicationException("Unable to find Clarity Cloud Config in order to get api credentials!");
         }
      }

      /// <summary>
      /// A null useSSL lets TaskManager pick its own default connection mode. The cloud branch
      /// ignores useSSL and always uses the Revit processor name.
      /// </summary>
      public static ITaskServer GetTaskManager(string server, bool? useSSL, Action<string> logF = null, Action<int> taskCancellationAction = null)
      {
         if (!IsClarityCloud(server))
         {
            if (!useSSL.HasValue)
               return TaskManager.GetTaskManager(server);
            else
               return TaskManager.GetTaskManager(server, useSSL.Value);
         }
         else
         {
            var config = HostConfig.GetHostConfig(server, logF);

            if (config != null)
               return ClarityCloud.CloudTaskManager.GetTaskManager(config, "ClarityRevitTaskServer", taskCancellationAction);

            throw new ApplicationException("Unable to find Clarity Cloud Config in order to get api credentials!");
         }
      }

      /// <summary>
      /// Cloud hosts get null here, so callers must handle a missing alert manager.
      /// </summary>
      public static SystemAlertManager GetSystemAlertManager(string hostName)
      {
         if (!IsClarityCloud(hostName))
            return SystemAlertManager.GetSystemAlertManager(hostName);
         return null;
      }

      public static IProjectSettingsProvider GetProjectPluginSettingsManager(string serverName)
      {
         if (!IsClarityCloud(serverName))
            return new ProjectPluginSettingsManager(serverName);
         else
         {
            return null;
         }
      }

      /// <summary>
      /// An unmatched lookup name is registered with SSL on and treated as not new, so the
      /// configuration decides whether it is cloud.
      /// </summary>
      public static IServerAuthenticator GetSecurityManager(TaskServerConfig taskConfig, string hostNameLookup, TaskServerContracts.TaskServerProcessingTypes tsType)
      {
         var hosts = taskConfig.HostConfigs.FirstOrDefault(h => h.IsSameMachine(hostNameLookup, true));

         if (hosts == null)
            return GetSecurityManagerNewHost(hostNameLookup, true, false, tsType);
         else
            return GetSecurityManagerNewHost(hosts.HostName, hosts.Secure, false, tsType);
      }

      public static IServerAuthenticator GetSecurityManagerNewHost(string server, bool? useSSL, TaskServerContracts.TaskServerProcessingTypes tsType, Action<string> logF = null)
      {
         return GetSecurityManagerNewHost(server, useSSL, true, tsType, logF);
      }

      public static IServerAuthenticator GetSecurityManager(string server, bool? useSSL, TaskServerContracts.TaskServerProcessingTypes tsType, Action<string> logF = null)
      {
         return GetSecurityManagerNewHost(server, useSSL, false, tsType, logF);
      }

      /// <summary>
      /// The whole lookup-or-create sequence runs under the lock, so concurrent callers cannot
      /// create two authenticators for one key.
      /// </summary>
      public static IServerAuthenticator GetSecurityManagerNewHost(string server, bool? useSSL, bool isNewHost, TaskServerContracts.TaskServerProcessingTypes tsType, Action<string> logF = null)
      {
         IServerAuthenticator hg = null;
         lock (Security)
         {
            var lookup = GetSecurityLookup(server, isNewHost, tsType);
            if (Security.ContainsKey(lookup))
               return Security[lookup];
            else
            {
               if (IsClarityCloud(server, isNewHost))
               {
                  // This recomputes the same key as above, so the second cache check repeats
                  // the first.
                  lookup = GetSecurityLookup(server, isNewHost, tsType);
                  if (Security.ContainsKey(lookup))
                     return Security[lookup];

                  hg = new ClarityCloud.CloudSecurityManager(tsType);
               }
               else
               {
                  // A null useSSL defaults to a secure client.
                  hg = useSSL == null ? new ClaritySecurityClient(server, true) : new ClaritySecurityClient(server, (bool)useSSL);
               }

               if (hg != null)
               {
                  Security[lookup] = hg;
               }
               return hg;
            }
         }
      }

      public static IWorksetProvider GetWorksetManager(string serverName, TaskServerContracts.TaskServerProcessingTypes processorType)
      {
         if (!IsClarityCloud(serverName))
            return WorksetManager.GetWorksetManager(serverName);
         else
            return new ClarityCloud.ClarityCloudWorksetClient(serverName, processorType);
      }

      /// <summary>
      /// Null, empty, or any name starting with "CLARITYREVITTASK" in any case maps to the Revit
      /// server. "ClarityWindowsTaskServer" or any other name maps to the Windows server.
      /// </summary>
      public static TaskServerContracts.TaskServerProcessingTypes ConvertProcessorName(string pROCESSORNAME)
      {
         if (!string.IsNullOrEmpty(pROCESSORNAME) &&
             !pROCESSORNAME.ToUpper().StartsWith("CLARITYREVITTASK"))
            return TaskServerContracts.TaskServerProcessingTypes.ClarityWindowsTaskServer;
         else
            return TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer;
      }

      public static ITaskScheduler GetTaskCreateApi(string server, string serverType, Action<string> log)
      {
         var config = HostConfig.GetHostConfig(server, log);
         if (!IsClarityCloud(server))
         {
            return TaskSchedulerClient.GetTaskCreateApi(server, ConvertProcessorName(serverType), log);
         }
         else
         {
            if (config != null)
               return TaskSchedulerClient.GetTaskCreateApi(config.HostName, ConvertProcessorName(serverType), log);

            throw new ApplicationException("Unable to find Clarity Cloud Config in order to get api credentials!");
         }
      }
   }
}
