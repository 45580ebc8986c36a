/*
 * Names one task setting and the value to give it.
 */
namespace CentralServerWebServices.Models.REST
{
	public class UpdateTaskSettingModel
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
