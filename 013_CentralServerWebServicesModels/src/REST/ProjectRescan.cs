/*
 * Presents a server process as a project rescan. Each property reads the wrapped process on every
 * call, so the values follow later changes to that object.
 */
using System;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class ProjectRescan
	{
		private ServerProcess _sp;

		public ProjectRescan(ServerProcess sp)
		{
			_sp = sp;
		}

		public string Status
		{
			get { return _sp.Status; }
		}

		public DateTime Created
		{
			get { return _sp.Created; }
		}
		public DateTime? Completed
		{
			get { return _sp.Completed; }
		}

		public string RequestedBy
		{
			get { return _sp.CreatedBy; }
		}
	}
}
