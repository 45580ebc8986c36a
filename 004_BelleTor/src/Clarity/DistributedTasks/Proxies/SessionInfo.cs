/*
 * Holds the versions, the current user and the token expiration reported for a session.
 */
using System;

namespace Clarity.DistributedTasks.Proxies;

internal class SessionInfo
{
    public string ClarityVersion { get; set; }
    public string UpdateVersion { get; set; }
    public DateTime TokenExpiration { get; set; }
    public string CurrentUser { get; set; }
}
