/*
 * Assigns a user or a group, by member id, to a project with one of four roles.
 */
namespace CentralServerWebServices.Models.REST
{
    public class ProjectAssignmentModel
	{
		public string MemberId { get; set; }

		public ProjectMemberRole ProjectRole { get; set; }

		public MemberType MemberType { get; set; }
	}

	/// <summary>
	/// These numbers are set explicitly and match ProjectUserRole in the SOAP models.
	/// </summary>
	public enum ProjectMemberRole
	{
		Standard = 0,
		TaskCoordinator = 1,
		Coordinator = 2,
		Viewer = 3
	}

	public enum MemberType
	{
		User = 0,
		Group = 1
	}
}
