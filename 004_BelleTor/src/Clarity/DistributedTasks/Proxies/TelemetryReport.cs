/*
 * Holds telemetry sent from a machine about a model: the user, model and application version, file
 * size, creation time, project id and a list of metric samples.
 */
using System;
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

internal class TelemetryReport
{
    public string SourceApplication { get; set; }
    /// <summary>
    /// SourceApplication defaults to "Revit", while Metrics stays null until it is assigned.
    /// </summary>
    public TelemetryReport()
    {
        this.SourceApplication = "Revit";
    }

    public string RevitUsername { get; set; }

    public string ModelIdentifier { get; set; }

    public string RevitVersion { get; set; }

    public List<MetricSample> Metrics { get; set; }

    public string FromMachine { get; set; }

    public string Accelerator { get; set; }

    public long FileSize { get; set; }

    public DateTime DateCreated { get; set; }

    public string ClarityProjectExternalId { get; set; }
}
