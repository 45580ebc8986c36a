/*
 * Holds one server log record: its LogType, project, user name, detail text and creation time.
 */
using System;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class ServerLogModel
	{
		public LogType ServerLogType { get; set; }
		public string Project { get; set; }
		public string Username { get; set; }
		public string Detail { get; set; }
		public DateTime DateCreated { get; set; }
	}
}
