/*
 * Input for a new parameter, with Name, Category and DataType marked Required for data-annotation
 * validation. Both enums start at 1, so the default value 0 matches no named member.
 */
using System.ComponentModel.DataAnnotations;

namespace CentralServerWebServices.Models.REST.SpacePlanning
{
	public enum ParameterCategoryEnum
	{
		RoomTypes = 1,
		Levels = 2,
		Program = 3
	}

	public enum ParameterDataTypeEnum
	{
        Boolean = 1,
		Choice = 2,
		Date = 3,
		Number = 4,
		Text = 5
	}

	public class CreateParameterModel
	{
		[Required]
		public string Name { get; set; }

		[Required]
		public ParameterCategoryEnum Category { get; set; }

		[Required]
		public ParameterDataTypeEnum DataType { get; set; }

		public string Description { get; set; }

		public string Range { get; set; }

		public int Ordinal { get; set; }
	}
}
