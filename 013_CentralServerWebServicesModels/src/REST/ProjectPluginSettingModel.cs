/*
 * Refers to a project plugin setting by its Id and the name of its setting type.
 */
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class ProjectPluginSettingModel
	{
		public int Id { get; set; }
		public string plugInSettingType { get; set; }
	}
}
