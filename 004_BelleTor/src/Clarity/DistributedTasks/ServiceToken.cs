using System;
using Clarity.DistributedTasks.Helpers;

namespace Clarity.DistributedTasks {
	// A service token wrapped in a serializable object together with a version.
	[Serializable]
	internal class ServiceToken {
		public string Token { get; set; }
		public double Version { get; set; }
		public ServiceToken() {
			// New instances start at version 1.0, including those built with a token.
			Version = 1.0;
		}
		public ServiceToken(string t) : this() {
			Token = t;
		}
		public string Serialize() {
			return TaskSerializer.Serialize<ServiceToken>(this);
		}

	}
}
