/*
 * Describes a file item known by id and name, and a request naming a file, its parent folder item
 * and whether IncludeSharedConsumed applies.
 */
namespace Clarity.FileAccessor
{
    internal interface IFileItem {
        bool HasId { get; }
        bool HasName { get; }
        string Id { get; set; }
        string Name { get; set; }

        bool IsSharedConsumed();
    }

    internal interface IFileRequestDetails {
        string FileName { get; set; }
        bool IncludeSharedConsumed { get; set; }
        IFileItem FileAccessorParentFolderDetails { get; set; }
    }

}
