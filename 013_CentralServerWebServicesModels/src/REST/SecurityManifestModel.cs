/*
 * Describes a named security rule with a priority, an optional list of trusted paths and optional
 * credentials. The constructor starts TrustedPaths as an empty list, so a new instance never has a
 * null list.
 */
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
	public class SecurityManifestModel
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public int Priority { get; set; }

		public bool RequiresTrustedPaths { get; set; }

		public IList<string> TrustedPaths { get; set; }

		public bool RequiresSecurityContext { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public SecurityManifestModel()
		{
			TrustedPaths = new List<string>();
		}
	}
}
