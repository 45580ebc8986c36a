/*
 * Identifies one model in a project by its name, external id, GUID and model type.
 */
namespace CentralServerWebServices.Models.REST
{
	public class ProjectModelTarget
	{
		public string Name { get; set; }
		public string ExternalId { get; set; }
		public string Guid { get; set; }
		public string ModelType { get; set; }
	}
}
