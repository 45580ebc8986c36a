/*
 * One timestamped progress message from a task's log.
 */
using System;

namespace Clarity.DistributedTasks.Proxies;

public class ProgressLogEntry
{
    public DateTime TimeStamp { get; set; }

    public string Message { get; set; }
}
