/*
 * Request details for finding a file by name. The private constructor means instances come only
 * from getLookupByFilename. That factory sets the name, whether shared or consumed items count,
 * and an optional parent folder that defaults to null.
 */
namespace Clarity.FileAccessor.Models
{
    internal class FileLookup : IFileRequestDetails
    {
        private FileLookup()
        {
        }

        public static IFileRequestDetails getLookupByFilename(string filename, bool includeSharedConsumed, IFileItem fileAccessorParentFolderDetails = null)
        {
            var pl = new FileLookup();
            pl.FileName = filename;
            pl.FileAccessorParentFolderDetails = fileAccessorParentFolderDetails;
            pl.IncludeSharedConsumed = includeSharedConsumed;
            return pl;
        }

        public string FileName { get; set; }
        public IFileItem FileAccessorParentFolderDetails { get; set; }
        public bool IncludeSharedConsumed { get; set; }
    }
}
