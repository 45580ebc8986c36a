/*
 * Identifies the user or group to remove by its external id and member type.
 */
namespace CentralServerWebServices.Models.REST
{
	public class RemoveMemberRequest
	{
		public string ExternalMemberId { get; set; }

		public MemberType MemberType { get; set; }
	}
}
