/*
 * Identifies an office by its numeric Id and its name.
 */
using AdministratorConsole.Core.Models.DB;
using System;

namespace CentralServerWebServices.Models.REST
{
	public class OfficeModel
	{
		public Int32 Id { get; set; }
		public string Name { get; set; }
	}
}
