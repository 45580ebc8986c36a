/*
 * Describes one warning type with both severities. Its integer count is NewlyEncountered, where
 * RevitWarningModel has CurrentlyEncountered.
 */
namespace CentralServerWebServices.Models.REST
{
	public class RevitWarningEncounterModel
	{
		public string Guid { get; set; }
		public string Type { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string RevitSeverity { get; set; }
		public string ClaritySeverity { get; set; }
		public int NewlyEncountered { get; set; }
	}
}
