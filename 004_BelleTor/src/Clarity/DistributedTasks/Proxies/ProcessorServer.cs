/*
 * Describes a processing server: its identity, processor type, versions, pause state, process and
 * memory limits, time zone and installed plugins.
 */
using System;
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

internal class ProcessorServer
{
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
    /// <summary>
    /// These dates have private setters and nothing in this class assigns them, so on a new
    /// instance they stay null.
    /// </summary>
    public DateTime? DateLastUpdated { get; private set; }
    public DateTime? DateLastCheckedIn { get; private set; }
    public string TimeZone { get; set; }

    public List<PluginInfo> Plugins { get; set; }

    /// <summary>
    /// Plugins starts as an empty list rather than null.
    /// </summary>
    public ProcessorServer()
    {
        Plugins = new List<PluginInfo>();
    }
}
