/*
 * Uploads several files to a TaskManager.UploadDestinationEnum destination under a target path,
 * chunked or whole.
 */
namespace Clarity.DistributedTasks.Interfaces;

internal interface IDestinationFileUploader
{
	/// <summary>
	/// Returns void despite the Async name, so a caller has nothing to await or check.
	/// </summary>
	void UploadFilesInChunksAsync(TaskManager.UploadDestinationEnum destination, string[] filenames, string targetPathName);

	void UploadFilesInChunks(TaskManager.UploadDestinationEnum destination, string[] filenames, string targetPathName);

	void UploadFilesAsync(TaskManager.UploadDestinationEnum destination, string[] filenames, string targetPathName);

	void UploadFiles(TaskManager.UploadDestinationEnum destination, string[] filenames, string targetPathName);
}
