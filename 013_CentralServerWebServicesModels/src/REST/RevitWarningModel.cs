/*
 * Describes one warning type with its Revit and Clarity severities and an integer
 * CurrentlyEncountered count.
 */
namespace CentralServerWebServices.Models.REST
{
	public class RevitWarningModel
	{
		public string Guid { get; set; }
		public string Type { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string RevitSeverity { get; set; }
		public string ClaritySeverity { get; set; }
		public int CurrentlyEncountered { get; set; }
	}
}
