/*
 * Wraps a stored plugin setting as a read-only name, id, default flag and type, all fixed at
 * construction. It also has a public values dictionary that starts empty for callers to fill.
 */
using System.Collections.Generic;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class ProjectPluginSettingValues
	{
		public IDictionary<string, string> values = new Dictionary<string, string>();

		public ProjectPluginSettingValues(ProjectPluginSetting pps)
		{
			Name = pps.Name;
			Id = pps.Id;
			IsDefault = pps.IsDefault;
			Type = pps.Type;
		}

		public string Name { get; }

		public int Id { get; }

		public bool IsDefault { get; }

		public string Type { get; }
	}
}
