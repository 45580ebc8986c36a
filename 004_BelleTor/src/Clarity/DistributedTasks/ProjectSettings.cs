using Clarity.DistributedTasks.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Clarity.DistributedTasks {
	/// <summary>
	/// The cache that contains the ServiceTask's Parameters, keyed by ProjectId. 
	/// This class attempts to periodically refresh the parameters by checking
	/// the age on the Parameters list.
	/// </summary>
	internal class ProjectSettings {
		public const string CLARITY_PROJECT_PREFIX = "CLARITYPROJECT:";
		public DateTime Created { get; set; }  //  set to now on Creation
		public List<IRawTaskParameter> Parameters { get; set; }

		internal ProjectSettings() {
			Created = DateTime.Now;
			Parameters = new List<IRawTaskParameter>();
		}

		internal bool ShouldBeRechecked() {
			// Settings older than 15 minutes are fetched again on the next injection.
			if ((DateTime.Now - Created) > TimeSpan.FromMinutes(15d)) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Inject the ClarityProjectSettings as Task Parameters
		/// </summary>
		/// <param name="t">The ServiceTask</param>
		/// <param name="ssMgr">The settings manager used to look up the project settings</param>
		public static void InjectClarityProjectParameters(DistributedTask t, ISettingsManager ssMgr) {
			try {
				// If there isn't a Cache, or the Cache is too old, get fresh parameters into
				// the cache.
				if (string.IsNullOrEmpty(t.ClarityProjectId)) {
					throw new ApplicationException("Unexpected - no External ProjectId for the settings?");
				}
				// The static dictionary has no lock and is shared by every task.
				if (!_CachedProjectSettings.ContainsKey(t.ClarityProjectId)
					|| _CachedProjectSettings[t.ClarityProjectId].ShouldBeRechecked()) {
					var all = ssMgr.LookupClarityProjectSettings(t.ClarityProjectId);
					ProjectSettings sc = new ProjectSettings();
					foreach (KeyValuePair<string, string> kvp in all) {
						// Each setting key is prefixed so project settings stay apart from other
						// task parameters, for example "Key" becomes "CLARITYPROJECT:Key".
						sc.Parameters.Add(new IRawTaskParameter(CLARITY_PROJECT_PREFIX + kvp.Key, kvp.Value));
					}
					_CachedProjectSettings[t.ClarityProjectId] = sc;
				}
				// At this point, there is a cached group of settings, in whatever
				// preliminary state they were in. So update the parameters in the task.
				foreach (IRawTaskParameter ex in _CachedProjectSettings[t.ClarityProjectId].Parameters) {
					// Parameters are appended with no check for duplicates, so injecting twice
					// into the same task adds them twice.
					t.Parameters.Add(ex);
				}
			} catch (Exception ex) {
				// Any failure, including a missing project id, is only traced; the task continues
				// without the project parameters.
				Trace.WriteLine($"Error injecting Clarity Project Parameters into Task: {ex}");
			}
		}

		private static Dictionary<string, ProjectSettings> _CachedProjectSettings = new Dictionary<string, ProjectSettings>();
	}
}
