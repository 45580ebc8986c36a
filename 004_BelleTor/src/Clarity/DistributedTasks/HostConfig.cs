/*
 * Describes one configured task server host: its name, credentials, cloud tenant, disabled tasks
 * and security settings. IsCurrentMachine and IsSameMachine decide whether the host refers to a
 * given machine. They try, in order, a literal name match, the comma-separated alternate names,
 * the name the security manager reports and, for IsSameMachine, DNS address overlap. GetHostConfig
 * resolves a server name against the configuration file and keeps some answers in a static cache
 * shared by all callers.
 */
using Clarity.Tasks.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Clarity.DistributedTasks
{
   public class HostConfig
   {
      public string HostName { get; set; }

      public bool IsClarityCloud { get; set; } = false;

      public string Tenant { get; set; } = "";

      public string UserName { get; set; }

      public string Password { get; set; }

      public string AlternateHostName { get; set; }

      public List<string> DisabledTasks { get; set; }

      public List<string> DisabledWindowsTasks { get; set; }

      public List<string> DisabledCloudTasks { get; set; }

      public int EncryptionType { get; set; }

      public bool Secure { get; set; }

      public bool UseCentralizedSettings { get; set; }

      public List<string> PreferredProjects { get; set; }

      /// <summary>
      /// EncryptionType stores these values as a plain int. The constructor sets it to -1, which
      /// matches ENCRYPT_UNSET.
      /// </summary>
      public enum ENCRYPTION_TYPES
      {
         ENCRYPT_UNSET = -1,
         ENCRYPT_MDA5 = 0,
         ENCRYPT_SHA256 = 1,
      }

      /// <summary>
      /// For a cloud host with Tenant "acme", this returns "acme (Cloud)". With an empty tenant it
      /// returns "Clarity Cloud". For any other host it returns HostName. The setter discards
      /// assigned values.
      /// </summary>
      public string HostDisplayName
      {
         get
         {
            if(IsClarityCloud)
            {
               if (string.IsNullOrEmpty(Tenant))
                  return "Clarity Cloud";
               return Tenant + " (Cloud)";
            }
            return HostName;
         }
         set { }
      }

      public HostConfig()
      {
         EncryptionType = -1;
         Secure = false;
         UseCentralizedSettings = false;
         PreferredProjects = new List<string>();
      }

      /// <summary>
      /// MemberwiseClone is shallow, so the copy shares the same list instances, such as
      /// DisabledTasks and PreferredProjects, with the original.
      /// </summary>
      public HostConfig Copy()
      {
         return this.MemberwiseClone() as HostConfig;
      }

      public override string ToString()
      {
         return HostName;
      }

      /// <summary>
      /// Two configs are equal when name, user and password all match exactly and case-sensitively.
      /// The hash code combines the same three fields so that it stays consistent with this.
      /// </summary>
      public override bool Equals(object obj)
      {
         var host = obj as HostConfig;
         if (host == null)
            return false;

         return host.HostName == HostName && host.UserName == UserName && host.Password == Password;
      }

      public override int GetHashCode()
      {
         return (HostName + "-" + UserName + "-" + Password).GetHashCode();
      }

      /// <summary>
      /// Compares against the uppercased local machine name. "LOCALHOST" matches at once. A name
      /// such as "build01.corp.local" is cut to "BUILD01" before comparing. If neither the name nor
      /// an alternate name matches, it makes a security manager call that is not wrapped in a try
      /// block.
      /// </summary>
      public bool IsCurrentMachine()
      {
         if (HostName == null)
            return false;

         var MACHINENAME = Environment.MachineName.ToUpper();
         var thisHost = HostName.Trim().ToUpper();
         if (thisHost == "LOCALHOST")
            return true;
         else
         {
            if (thisHost.Contains("."))
               thisHost = thisHost.Substring(0, thisHost.IndexOf('.'));
            if (thisHost == MACHINENAME)
               return true;
            if (!string.IsNullOrEmpty(AlternateHostName))
            {
               foreach (var ah in AlternateHostName.ToUpper().Split(','))
               {
                  if (MACHINENAME == ah.Trim())
                     return true;
               }
            }
            var serverName = ServerManagerFactory.GetSecurityManager(HostName, Secure, TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer).GetServerName(UserName, Secure);
            if (serverName.ToUpper() == MACHINENAME)
               return true;
            return false;
         }
      }

      /// <summary>
      /// Returns true as soon as any test matches. Name and alternate checks come first, then the
      /// security manager's server name, and DNS resolution runs last and only when useDNS is true.
      /// </summary>
      public bool IsSameMachine(string machineName, bool useDNS = true)
      {
         if (HostName == null)
            return false;
         if (machineName == null)
            return false;

         // The name "claritycloud", in any case, matches only cloud hosts and never reaches the
         // other tests.
         if (machineName.ToUpper() == "CLARITYCLOUD" && IsClarityCloud)
            return true;
         else if (machineName.ToUpper() == "CLARITYCLOUD" && !IsClarityCloud)
            return false;

         // LOCALHOST is replaced by the machine name on both sides, so "localhost" and
         // "BUILD01.corp" both reduce to "BUILD01" on machine BUILD01.
         var thisHost = HostName.ToUpper().Trim().Replace("LOCALHOST", Environment.MachineName.ToUpper());
         machineName = machineName.ToUpper().Trim().Replace("LOCALHOST", Environment.MachineName.ToUpper());

         var thisSplit = thisHost.Split('.').First();
         machineName = machineName.Split('.').First();
         if (thisSplit == machineName)
            return true;

         //Note: For Cluster support setup in DS-Config file...
         if (!string.IsNullOrEmpty(AlternateHostName))
         {
            foreach (var ah in AlternateHostName.ToUpper().Split(','))
            {
               if (machineName.ToUpper() == ah.Trim())
                  return true;
            }
         }

         string serverName = null;
         // Any failure of the security manager call counts as no match and moves on to DNS.
         try
         {
            serverName = ServerManagerFactory.GetSecurityManager(HostName, Secure, TaskServerContracts.TaskServerProcessingTypes.ClarityRevitTaskServer).GetServerName(UserName, Secure);
         }
         catch
         {
         }
         if (serverName != null && serverName.ToLower() == machineName.ToLower())
            return true;

         // If either name fails to resolve, the result is false. Otherwise any shared IP address
         // counts as the same machine.
         if (useDNS)
         {
            System.Net.IPAddress[] testHostAddresses = null;
            System.Net.IPAddress[] hostAddresses = null;
            try
            {
               testHostAddresses = System.Net.Dns.GetHostAddresses(machineName);
            }
            catch
            {
               return false;
            }
            try
            {
               hostAddresses = System.Net.Dns.GetHostAddresses(HostName);
            }
            catch
            {
               return false;
            }
            foreach (System.Net.IPAddress testHostAddress in testHostAddresses)
            {
               foreach (var hostAddress in hostAddresses)
               {
                  if (testHostAddress.Equals(hostAddress))
                     return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// The cache is static and keyed by the exact serverName string. _first limits the
      /// single-host log message to one time per process.
      /// </summary>
      private static bool _first = true;
      private static Dictionary<string, HostConfig> _HostCache = new Dictionary<string, HostConfig>();
      public static HostConfig GetHostConfig(string serverName, Action<string> log = null)
      {
         if (_HostCache.ContainsKey(serverName))
            return _HostCache[serverName];

         var config = TaskServerConfig.Read();
         if (config == null)
            return null;

         // A case-insensitive exact name match is returned without being cached, so each such call
         // rereads the configuration.
         var hostC = config.HostConfigs.FirstOrDefault(h => h.HostName.ToUpper() == serverName.ToUpper());
         if (hostC != null)
            return hostC;

         //Test for Host matching name 
         hostC = config.HostConfigs.FirstOrDefault(h => h.IsSameMachine(serverName, true));
         if (hostC != null)
         {
            _HostCache[serverName] = hostC;
            return hostC;
         }

         // With exactly one configured host, any unmatched name resolves to it. That host is then
         // cached under the requested name.
         if (config.HostConfigs.Count == 1) 
         {
            hostC = config.HostConfigs.First();
            if (log != null && _first)
               log("Only one host name is configured, we will use this host: " + hostC.HostName);
            _first = false;
            _HostCache[serverName] = hostC;
            return hostC;
         }
         return null;
      }
   }
}
