/*
 * Adds ExternalId and ProjectId to the fields of CreateLevelModel. Only Name is marked Required
 * for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace CentralServerWebServices.Models.REST.SpacePlanning
{
    public class LevelModel
    {
        public string ExternalId { get; set; }

		[Required]
        public string Name { get; set; }

        public int Ordinal { get; set; }

        public decimal TotalArea { get; set; }

        public decimal NetSquareFeet { get; set; }

        public string RevitLevel { get; set; }

        public string ProjectId { get; set; }
	}
}
