/*
 * Describes an installed product set: a base product, any additional modules and name/value
 * settings. The constructor starts both collections empty, so callers can add to them without
 * first creating them.
 */
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
	public class ManifestModel
	{
		public ClarityProduct BaseProduct { get; set; }
		public Dictionary<string, string> Settings { get; set; }
		public List<ClarityProduct> AdditionalModules { get; set; }

		public ManifestModel()
		{
			Settings = new Dictionary<string, string>();
            AdditionalModules = new List<ClarityProduct>();
		}
	}

	public class ClarityProduct
	{
		public string Name { get; set; }
		public string Version { get; set; }
		public string Build { get; set; }
        public bool LicenseValid { get; set; }
	}
}
