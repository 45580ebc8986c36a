/*
 * Uploads a zip file for a task id, chunked or whole, each with a void-returning Async form.
 */
namespace Clarity.DistributedTasks.Interfaces;

internal interface IFileUploader
{
	void UploadFilesInChunks(string taskId, string zipFile);

	void UploadFilesInChunksAsync(string taskId, string zipFile);

	void UploadFiles(string taskId, string zipFile);

	void UploadFilesAsync(string taskId, string zipFile);
}
