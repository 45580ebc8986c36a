/*
 * Parameters for a model copy request: project, file URN, destination folder name and id, plus a
 * log callback that is the only settable value.
 */
namespace DalviVia.File_Accessors
{
public class CopyData
	{
		public CopyData(string projectId, string fileUrn, string folderName, string folderId, System.Action<string, bool> log)
		{
			FileUrn = fileUrn;
			Foldername = folderName;
			Log = log;
			ProjectId = projectId;
			FolderId = folderId;
		}

		public string FileUrn { get; private set; }
		public string Foldername { get; private set; }
		public string FolderId { get; private set; }
		public string ProjectId { get; private set; }

		public System.Action<string, bool> Log { get; set; }
	}
}
