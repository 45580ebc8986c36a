/*
 * Wraps a RevitWarning from the health service, exposes its fields read-only and hands the wrapped
 * object back through GetInternalWarning.
 */
using Clarity.DistributedTasks.HealthServices;
using System;

namespace Clarity.DistributedTasks.Proxies;

internal class WarningInfo
{
    private RevitWarning _warning;

    #region Constructors
    internal WarningInfo(RevitWarning w)
    {
        _warning = w;
    }

    #region Properties
    public String Guid => _warning.Guid;
    public String Name => _warning.Name;
    public String Description => _warning.Description;
    public String ClaritySeverity => _warning.ClaritySeverity;
    public String RevitSeverity => _warning.RevitSeverity;
    public String Type => _warning.Type;
    public int Encountered => _warning.Encountered;

    #endregion
    /// <summary>
    /// Builds a new RevitWarning from the given fields, with ClaritySeverity fixed at "Medium";
    /// Encountered keeps its default value.
    /// </summary>
    public WarningInfo(String guid, String failureShortName, String desc, String type, String revitSeverity)
    {
        _warning = new RevitWarning { Guid = guid, Name = failureShortName, Description = desc, Type = type, RevitSeverity = revitSeverity, ClaritySeverity = "Medium" };
    }

    /// <summary>
    /// Returns the wrapped object itself, so any change made to it shows through this wrapper's
    /// properties.
    /// </summary>
    internal RevitWarning GetInternalWarning()
    {
        return _warning;
    }
    #endregion
}
