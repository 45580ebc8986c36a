/*
 * A department with its project's external id, an IsActive flag, and FullDepartmentNumber next to
 * DepartmentNumber. The target-area flag is named IsTargetArea here, not HasTargetArea as in
 * DepartmentModel.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class ResponseDepartmentModel
	{
		public string ProjectExternalId { get; set; }

		public string ExternalId { get; set; }

		public string Name { get; set; }

		public string Color { get; set; }

		public decimal TargetArea { get; set; }

		public bool IsTargetArea { get; set; }

		public bool IsActive { get; set; }

		public string DepartmentCode { get; set; }

		public string ParentExeternalId { get; set; }

		public string DepartmentNumber { get; set; }

		public string FullDepartmentNumber { get; set; }
	}
}
