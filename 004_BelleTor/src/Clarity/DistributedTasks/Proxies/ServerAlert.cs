/*
 * Holds an alert raised for a task server: its type, headline and message, plus a dictionary of
 * named tokens that the constructor starts empty.
 */
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

internal class ServerAlert
{
    public string TaskServerName { get; set; }

    public string AlertType { get; set; }

    public string AlertHeadline { get; set; }

    public string AlertMessage { get; set; }

    public Dictionary<string, string> MessageTokens { get; set; }

    public ServerAlert()
    {
        MessageTokens = new Dictionary<string, string>();
    }
}
