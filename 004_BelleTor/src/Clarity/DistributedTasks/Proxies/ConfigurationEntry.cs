/*
 * Holds one configuration key and value with the time it was last updated.
 */
using System;

namespace Clarity.DistributedTasks.Proxies;

internal class ConfigurationEntry
{
    public string Key { get; set; }

    public string Value { get; set; }

    public DateTime DateLastUpdated { get; set; }
}
