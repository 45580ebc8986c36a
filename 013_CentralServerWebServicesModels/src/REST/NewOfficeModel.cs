/*
 * Carries only the name of an office to be created.
 */
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class NewOfficeModel
	{
		public string Name { get; set; }
	}
}
