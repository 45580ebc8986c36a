/*
 * Holds the fixed route paths, event and system identifiers for webhook traffic, and the host they
 * are sent to. ClientSiteHost is the only non-constant member, so it alone can change at runtime;
 * every const value is compiled into the code that uses it.
 */
using System;

namespace Clarity.SkyScraperApiProxy
{
    internal static class WebHookConsts
    {
        public const string DATACALLBACKURL = "https://auth.monitor.example/Updates/Index";
        public const string SyncEvent = "model.sync";
        public const string ForgeSystemData = "data";
        public const string ForgeSystemC4RSync = "adsk.c4r";

        public const string ClientSiteReq = "/Updates/Index";
        public const string ClientSiteModelReq = "/ModelUpdates/Index";
        // Settable so that runs on this machine reach the relay stand-in (stubs/CloudDocs).
        public static string ClientSiteHost = "https://auth.monitor.example";

        public const string clientSiteCreateSyncHookReq = "/ModelUpdates/Create";
    }
}
