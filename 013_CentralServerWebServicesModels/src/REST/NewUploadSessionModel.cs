/*
 * Carries the identifier of a new upload session.
 */
namespace CentralServerWebServices.Models.REST
{
	public class NewUploadSessionModel
	{
		public string SessionId { get; set; }
	}
}
