/*
 * Holds one task server setting: its name, state and value, all as strings.
 */
namespace CentralServerWebServices.Models.REST
{
	public class TaskServerSetting
	{
		public string Name { get; set; }
		public string State { get; set; }
		public string Value { get; set; }
	}
}
