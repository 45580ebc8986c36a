/*
 * Pairs a metric name with an integer value.
 */
namespace Clarity.RevitTaskUtils.ConfigDataCollection.Models
{
    internal class MetricReport
    {
        public string MetricName { get; set; }

        public int Value { get; set; }
    }
}
