/*
 * Has the same fields as CreateDepartmentModel, plus an ExternalId that identifies the department.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class DepartmentModel
	{
		public string ExternalId { get; set; }

		public string Name { get; set; }

		public string Color { get; set; }

		public decimal TargetArea { get; set; }

		public bool HasTargetArea { get; set; }

		public string DepartmentCode { get; set; }

		public string ParentExeternalId { get; set; }

		public string DepartmentNumber { get; set; }
	}
}
