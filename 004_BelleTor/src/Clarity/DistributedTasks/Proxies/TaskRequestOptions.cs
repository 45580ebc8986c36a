/*
 * Holds options for requesting a task: a model name, parameter overrides keyed by name, the local
 * machine name and target overrides, all initialized to non-null values.
 */
using System;
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

internal class TaskRequestOptions
{
    public string SpecifiedModel { get; set; } = string.Empty;
    public Dictionary<string, string> TaskParameterOverrides { get; set; } = new Dictionary<string, string>();
    public string LocalMachineName { get; set; } = string.Empty;
    public List<string> TaskTargetOverrides { get; set; } = new List<string>();
    /// <summary>
    /// Throws AccessViolationException on the first override whose name is longer than 300
    /// characters; a name of exactly 300 passes, and values are not checked.
    /// </summary>
    internal void ValidateParameters()
    {
        foreach (var item in TaskParameterOverrides)
        {
            if (item.Key.Length <= 300)
            {
                continue;
            }
            throw new AccessViolationException("Invalid parameter name '" + item.Key + "' length for creating a new task!");
        }
    }
}
