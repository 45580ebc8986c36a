/*
 * Holds one named setting value for a project, grouped under a numeric category id.
 */
namespace CentralServerWebServices.Models.REST
{
	public class ProjectSettingModel
	{
		public int Id { get; set; }
		public int CategoryId { get; set; }
		public int ProjectId { get; set; }
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
