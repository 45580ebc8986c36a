/*
 * Describes one project filter: its type, its text and whether matching items are included.
 */
namespace CentralServerWebServices.Models.REST
{
	public class ProjectFilterModel
	{
		public string ExternalId { get; set; }

		public string ProjectId { get; set; }

		public bool Include { get; set; }

		public string FilterType { get; set; }

		public string Text { get; set; }
	}
}
