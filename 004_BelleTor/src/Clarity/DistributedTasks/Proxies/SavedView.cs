/*
 * Describes a saved view by id, element GUID, name, kind and owner, with flags for default,
 * editable, open and visible-by-default state.
 */
namespace Clarity.DistributedTasks.Proxies;

internal class SavedView
{
    public int Id { get; set; }

    public string ElementGuid { get; set; }

    public string Name { get; set; }

    public string Kind { get; set; }

    public string Owner { get; set; }

    public bool IsDefault { get; set; }

    public bool IsEditable { get; set; }

    public bool IsOpen { get; set; }

    public bool IsVisibleByDefault { get; set; }
}
