/*
 * Carries one launchable task target: its path and the time it was last modified.
 */
using System;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class LaunchableTaskTargetModel
	{
		public string Path { get; set; }
		public DateTime LastModifiedDate { get; set; }
	}
}
