/*
 * Input for a new department: its name, color, target area with a HasTargetArea flag, parent
 * external id, number and code.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class CreateDepartmentModel
	{
		public string Name { get; set; }
		public string Color { get; set; }
		public decimal TargetArea { get; set; }
		public bool HasTargetArea { get; set; }
		public string ParentExeternalId { get; set; }
		public string DepartmentNumber { get; set; }
		public string DepartmentCode { get; set; }
	}
}
