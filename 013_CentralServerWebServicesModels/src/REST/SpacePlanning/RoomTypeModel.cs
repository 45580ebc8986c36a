using AdministratorConsole.ProjectType.SpacePlanning.Models;
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	/// <summary>
	/// CustomParameters can be null when none are supplied.
	/// </summary>
	public class RoomTypeModel
	{
		public string RoomTypeId { get; set; }

		public string Name { get; set; }

		public decimal Area { get; set; }

		public decimal GrossFactor { get; set; }

		// the total number of people that can occupy a room of this type
		public int Occupancy { get; set; }

		public string Code { get; set; }

		public IEnumerable<RoomTypeParameterModel> CustomParameters { get; set; }
	}
}
