/*
 * Parameters for uploading a file into a project folder with a log callback; Overwrite is always
 * true, since only the constructor sets it.
 */
namespace DalviVia.File_Accessors
{
public class UploadData
	{
		public UploadData(string projectId, string fileName, string folderName, string folderId, System.Action<string, bool> log)
		{
			Filename = fileName;
			Foldername = folderName;
			Log = log;
			ProjectId = projectId;
			Overwrite = true;
			FolderId = folderId;
		}

		public string Filename { get; private set; }
		public string Foldername { get; private set; }
		public string FolderId { get; private set; }
		public string ProjectId { get; private set; }
		public bool Overwrite { get; private set; }

		public System.Action<string, bool> Log { get; set; }
	}
}
