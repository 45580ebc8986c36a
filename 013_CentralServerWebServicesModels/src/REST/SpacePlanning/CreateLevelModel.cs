/*
 * Input for a new level: its name, ordinal, two area figures and a Revit level name.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class CreateLevelModel
	{
		public string Name { get; set; }

		public int Ordinal { get; set; }

		public decimal TotalArea { get; set; }

		public decimal NetSquareFeet { get; set; }

		public string RevitLevel { get; set; }
	}
}
