/*
 * Identifies a user by external id for a group assignment.
 */
namespace CentralServerWebServices.Models.REST
{
	public class UserGroupAssignmentModel
	{
		public string UserExternalId { get; set; }
	}
}
