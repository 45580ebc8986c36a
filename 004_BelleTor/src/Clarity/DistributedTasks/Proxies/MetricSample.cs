/*
 * Pairs a metric name with a single-precision value.
 */
namespace Clarity.DistributedTasks.Proxies;

internal class MetricSample
{
    public string Name { get; set; }

    public float Value { get; set; }
}
