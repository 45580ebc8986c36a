/*
 * Bundles a batch of named numeric metrics from one model, along with its source details such as
 * the user, the machine, the file size and the creation time.
 */
using System.Collections.Generic;
using System;

namespace CentralServerWebServices.Models.REST
{
	public class MetricCollectionModel
	{
		public string SourceApplication { get; set; }
		public string RevitUsername { get; set; }
		public string ModelIdentifier { get; set; }
		public string RevitVersion { get; set; }
		public List<NewMetricModel> Metrics { get; set; }
		public string FromMachine { get; set; }
		public string Accelerator { get; set; }
        public long FileSize { get; set; }
        public DateTime DateCreated { get; set; }
		public string ClarityProjectExternalId { get; set; }


		public MetricCollectionModel()
		{
			// Instances built through this constructor report "Revit" as the source unless it is
			// set later. Metrics is not created here and stays null until it is assigned.
			SourceApplication = "Revit";
		}
	}

	public class NewMetricModel
	{
		public string Name { get; set; }

		public float Value { get; set; }
	}

	/// <summary>
	/// The same name and value pair as NewMetricModel, with an added Guidance text.
	/// </summary>
	public class MetricModel
	{
		public string Name { get; set; }

		public float Value { get; set; }

		public string Guidance { get; set; }
	}
}
