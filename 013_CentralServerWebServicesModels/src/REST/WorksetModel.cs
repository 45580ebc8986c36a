/*
 * Holds one workset's id, element GUID, name, kind and owner, with flags for default, editable,
 * open and visible-by-default.
 */
namespace CentralServerWebServices.Models.REST
{
	public class WorksetModel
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
}
