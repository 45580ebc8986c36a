/*
 * Decides whether FIPS cryptography is forced. It reads the task server configuration, finds the
 * host entry that matches a server name, and asks that host's security manager for the FIPS flag
 * from the server manifest. The flag is cached in a nullable field on the first lookup and is
 * pushed into CryptoHelper on every setup call. checkForceFips wraps all of this in a try block,
 * so failures are logged rather than thrown, and it returns the matched HostConfig or null.
 */
using Clarity.Tasks.Helpers;
using log4net;
using System;

namespace Clarity.DistributedTasks
{
   internal class FipsConfigurator
   {
      private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private bool? FIPSEncryption = null;
      public bool FIPSEncryptionHasValue { get { return FIPSEncryption != null && FIPSEncryption.HasValue; } }
      /// <summary>
      /// Reading this before a lookup has stored a flag throws InvalidOperationException, so check
      /// FIPSEncryptionHasValue first.
      /// </summary>
      public bool FIPSEncryptionValue { get { return FIPSEncryption.Value; } }

      public FipsConfigurator() { }

      internal void setupFIPSFromServerManifest(string server, HostConfig config)
      {
         var hg = ServerManagerFactory.GetSecurityManager(server,
                                         config.Secure,
                                         TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer);
         // Only the first call on an instance asks the manifest. Later calls, even for another
         // server, reuse that cached flag.
         if (FIPSEncryption == null)
            FIPSEncryption = hg.SetupFIPSFromServerManifest(server, config.UserName, config.Secure);
         CryptoHelper.SetForceFIPS(FIPSEncryption.Value);
      }

      internal HostConfig checkForceFips(string server, ref TaskServerConfig config)
      {
         HostConfig hostC = null;
         try
         {
            // The caller's config variable is overwritten with whatever Read returns, including
            // null.
            config = TaskServerConfig.Read();
            if (config != null)
            {
               bool foundHost = false;
               if (config.HostConfigs != null)
               {
                  foreach (var hc in config.HostConfigs)
                  {
                     if (hc.IsSameMachine(server))
                     {
                        foundHost = true;
                        setupFIPSFromServerManifest(server, hc);
                        hostC = hc;
                        break;
                     }
                  }
               }
               if (!foundHost)
                  _log.Info("NOTE: No task configuration/hostconfig was found that matched: " + server + ". FIPS setting will be default.");
            }
            else
            {
               _log.Info("NOTE: No task configuration file found/readable. FIPS setting will be default.");
            }
         }
         catch (Exception err)
         {
            // If the manifest lookup throws, hostC stays null because it is assigned only after
            // setup succeeds.
            _log.Error("Error attempting to check the force FIPS setting dynamically. Presuming NOT.", err);
         }
         return hostC;
      }
   }
}
