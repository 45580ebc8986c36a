/*
 * Holds the text of one log entry and the time it was created.
 */
using System;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class LogEventModel
	{
		public string LogEntry { get; set; }
		public DateTime DateCreated { get; set; }
	}
}
