/*
 * Describes a folder by an optional id and name, plus a shared/consumed check.
 */
namespace Clarity.FileAccessor
{
	public interface IFileAccessorFolderDetails
	{
		bool HasId { get; }
		bool HasName { get; }
		string Id { get; set; }
		string Name { get; set; }

		bool IsSharedConsumed();
	}
}
