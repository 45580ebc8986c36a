/*
 * Holds a functional area's external id, its name and a project id.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class FunctionalAreaModel
	{
		public string ExternalId { get; set; }

		public string Name { get; set; }

		public string ProjectId { get; set; }
	}
}
