/*
 * Carries the same server fields as ProcessorServer, plus an EnvironmentInfo that describes the
 * machine.
 */
using System;
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

internal class ProcessorServerDetails
{
    /// <summary>
    /// Both constructors create an empty environment and an empty plugin list, so neither is null
    /// on a new instance.
    /// </summary>
    public ProcessorServerDetails()
    {
        Environment = new EnvironmentInfo();
        Plugins = new List<PluginInfo>();
    }

    /// <summary>
    /// Sets only the server name and processor type; every other field keeps its default value.
    /// </summary>
    public ProcessorServerDetails(string server, string procType)
    {
        ServerName = server;
        ProcessorType = procType;
        Environment = new EnvironmentInfo();
        Plugins = new List<PluginInfo>();
    }

    public int Id { get; set; }
    public string ServerName { get; set; }

    public string ProcessorType { get; set; }

    public bool Paused { get; set; }

    public string ClarityVersion { get; set; }

    public string UpdateVersion { get; set; }

    public string Office { get; set; }

    public int MaxNumberOfProcesses { get; set; }

    public double MaxMemoryConsumption { get; set; }

    public bool AllowMultipleWinSessions { get; set; }

    public EnvironmentInfo Environment { get; set; }

    /// <summary>
    /// Callers can read these dates but cannot set them, and nothing in this class assigns them.
    /// </summary>
    public DateTime? DateLastUpdated { get; private set; }

    public DateTime? DateLastCheckedIn { get; private set; }

    public string TimeZone { get; set; }

    public List<PluginInfo> Plugins { get; set; }
}
