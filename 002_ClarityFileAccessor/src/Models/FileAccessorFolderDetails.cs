using System.Linq;

namespace Clarity.FileAccessor.Models
{
	public class FileAccessorFolderDetails : Clarity.FileAccessor.IFileAccessorFolderDetails
	{
		public bool HasId 
		{ 
			get 
			{ 
				return !string.IsNullOrEmpty(this.Id); 
			} 
		}

		public bool HasName 
		{
			get 
			{ 
				return !string.IsNullOrEmpty(this.Name); 
			} 
		}

		public string Id { get; set; }
		public string Name { get; set; }

		//IRR-3524 - check if this is a shared/consumed asset folder anywhere in the folder path
		public bool IsSharedConsumed()
		{
			// With a null or empty Name the folder is never treated as shared or consumed.
			if (HasName)
			{
				string folders = this.Name.ToLower();
				// Splits on both slash kinds and matches whole segments only, e.g. "A\Shared/B"
				// matches but "SharedDocs" does not.
				var folderArray = folders.Split('\\', '/');
				return folderArray.Contains("shared") || folderArray.Contains("consumed");
			}
			return false;
		}
	}
}
