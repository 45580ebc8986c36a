/*
 * Describes a machine's environment for XML serialization as an Environment element: office,
 * supported application versions, connector version, user, time zone, drives, memory and BIM360
 * account details.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Clarity.DistributedTasks.Proxies;

[XmlType("Environment")]
internal class EnvironmentInfo
{
    public string Office { get; set; }

    public string VersionsSupported { get; set; }

    public string BuildsSupported { get; set; }

    public string AutoCADVersionsSupported { get; set; }

    public string NavisworksVersionsSupported { get; set; }

    public string DesktopConnectorVersion { get; set; }

    public string UserInfo { get; set; }

    public string TimeZone { get; set; }

    public List<DriveEntry> DriveInfo { get; set; }

    public string BIM360User { get; set; }

    public DateTime? BIM360Expiration { get; set; }

    public string MemorySize { get; set; }

    /// <summary>
    /// DriveInfo starts as an empty list so that callers can add drives without a null check.
    /// </summary>
    public EnvironmentInfo()
    {
        DriveInfo = new List<DriveEntry>();
    }
}
