namespace Clarity.FileAccessor
{
	public interface IFileAccessorModelDataLookup
	{
		/// <summary>
		/// Together with the optional parent folder, this names the file the lookup searches for.
		/// </summary>
		string FileName { get; set; }
		IFileAccessorFolderDetails FileAccessorParentFolderDetails { get; set; }

		/// <summary>
		/// IRR-3524 - If people speciy a file from within a Shared or Consumed folder, it may still need searching elsewhere
		/// </summary>
		bool IncludeSharedConsumed { get; set; }
	}
}
