/*
 * An alert from a named task server. The constructor starts MessageTokens as an empty dictionary,
 * ready for name/value pairs.
 */
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
	public class TaskServerAlert
	{
		public string TaskServerName { get; set; }
		public string AlertType { get; set; }
		public string AlertHeadline { get; set; }
		public string AlertMessage { get; set; }
		public Dictionary<string, string> MessageTokens { get; set; }

		public TaskServerAlert()
		{
			MessageTokens = new Dictionary<string, string>();
		}
	}
}
