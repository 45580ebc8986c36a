/*
 * Pairs one project parameter name with its value, both as strings.
 */
using System.Data.Linq;

namespace CentralServerWebServices.Models.REST
{
	public class ProjectParameterModel
	{
		public string ParameterName { get; set; }
		public string ParameterValue { get; set; }
	}
}
