/*
 * Input for a new functional area, which needs only a name.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class CreateFunctionalAreaModel
	{
		public string Name { get; set; }
	}
}
