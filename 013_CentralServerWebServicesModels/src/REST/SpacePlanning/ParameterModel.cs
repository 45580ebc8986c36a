/*
 * Describes a parameter with its category and data type as strings, not as the enums used by
 * CreateParameterModel. It also has an IsCalculatedParameter flag.
 */
namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public class ParameterModel
	{
		public string ExternalId { get; set; }

		public string Name { get; set; }

		public string CategoryName { get; set; }

		public string Description { get; set; }

		public string DataType { get; set; }

		public string Range { get; set; }

		public int Ordinal { get; set; }

		public bool IsCalculatedParameter { get; set; }
	}
}
