/*
 * Describes a worker profile with id, name, priority, credential settings and trusted paths, and
 * offers a copy constructor as well as an empty one.
 */
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

public class WorkerProfile
{
    /// <summary>
    /// Copies every property, but TrustedPaths ends up as the same list instance, so adding a path
    /// to the copy also changes the source. A null source throws.
    /// </summary>
    public WorkerProfile(WorkerProfile smCopy)
    {
        this.Id = smCopy.Id;
        this.Name = smCopy.Name;
        this.Priority = smCopy.Priority;
        this.RequiresSecurityContext = smCopy.RequiresSecurityContext;
        this.RequiresTrustedPaths = smCopy.RequiresTrustedPaths;
        this.Username = smCopy.Username;
        this.Password = smCopy.Password;
        this.TrustedPaths = smCopy.TrustedPaths;
    }
    public WorkerProfile() { }
    public int Id { get; set; }

    public string Name { get; set; }

    public int Priority { get; set; }

    public bool RequiresTrustedPaths { get; set; }

    public List<string> TrustedPaths { get; set; }

    public bool RequiresSecurityContext { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }
}
