/*
 * Wraps a single string in an object with a settable Value property.
 */
namespace Clarity.DistributedTasks.Proxies;

internal class ValueHolder
{
    public string Value { get; set; }
}
