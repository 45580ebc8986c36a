/*
 * Describes one drive by name, type and free space, serialized as a Drive XML element that carries
 * all three as attributes.
 */
using System.Xml.Serialization;

namespace Clarity.DistributedTasks.Proxies;

[XmlType("Drive")]
internal class DriveEntry
{
    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public string Type { get; set; }

    [XmlAttribute]
    public long FreeSpace { get; set; }
}
