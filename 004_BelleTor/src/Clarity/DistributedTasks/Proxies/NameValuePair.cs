/*
 * Immutable name and value pair whose text form joins them with an equals sign, so "a" and "1"
 * give "a=1".
 */
namespace Clarity.DistributedTasks.Proxies;

internal class NameValuePair
{
    public string Name { get; private set; }

    public string Value { get; private set; }

    public NameValuePair(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public override string ToString()
    {
        return Name + "=" + Value;
    }
}
