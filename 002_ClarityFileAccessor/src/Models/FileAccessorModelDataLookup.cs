namespace Clarity.FileAccessor.Models
{
	public class FileAccessorModelDataLookup : Clarity.FileAccessor.IFileAccessorModelDataLookup
	{
		/// <summary>
		/// The private constructor forces callers through getLookupByFilename.
		/// </summary>
		private FileAccessorModelDataLookup()
		{
			;
		}

		//Needed to allow for single lookups but we also want to search for the shared/consumed versions
		//The parent folder is still required so same factoid results achieved, just that we now continue after we have the first result
		public static Clarity.FileAccessor.IFileAccessorModelDataLookup getLookupByFilename(string filename, bool includeSharedConsumed, Clarity.FileAccessor.IFileAccessorFolderDetails fileAccessorParentFolderDetails = null)
		{
			// The parent folder defaults to null, so a lookup can be by filename alone;
			// IncludeSharedConsumed tells the search to keep going after the first hit.
			return new FileAccessorModelDataLookup()
			{
				FileName = filename,
				FileAccessorParentFolderDetails = fileAccessorParentFolderDetails,
				IncludeSharedConsumed = includeSharedConsumed
			};
		}

		public string FileName { get; set; }
		public Clarity.FileAccessor.IFileAccessorFolderDetails FileAccessorParentFolderDetails { get; set; }
		public bool IncludeSharedConsumed { get; set; }
	}
}
