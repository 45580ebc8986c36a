/*
 * Carries one output root folder path as a single string.
 */
namespace CentralServerWebServices.Models.REST
{
	public class OutputRootFolderModel
	{
		public string OutputRootFolder { get; set; }
	}
}
