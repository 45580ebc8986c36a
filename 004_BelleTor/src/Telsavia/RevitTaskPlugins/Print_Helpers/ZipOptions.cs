/*
 * Holds the name, folder and source task for zipping task output, with comment text built from the
 * task at each read.
 */
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
	class ZipOptions
	{
        public string ZipFilename { get; internal set; }
        public string ZipFolder { get; internal set; }
		public TaskProxy CurrentTask { get; private set; }  //only set when from task (not external file)

		/// <summary>
		/// Computed on every read, so the time stamp, in the current culture's "G" format, can
		/// differ between reads.
		/// </summary>
		public string Comment { get { return calculateComment(); } }

		string calculateComment()
		{
			if(CurrentTask == null)
				return "Output Files from Clarity at " + System.DateTime.Now.ToString("G");

			// Task type names containing "PDF" in any letter case get the shorter "PDFs of"
			// wording.
			if(CurrentTask.TypeName.ToUpper().Contains("PDF")) {  //PDF Outputs and Print PDF Collection are most likely?
				return "PDFs of " + CurrentTask.Target + " from Clarity at " + System.DateTime.Now.ToString("G");
			}

			return $"{CurrentTask.TypeName} Output files of {CurrentTask.Target} from Clarity at {System.DateTime.Now.ToString("G")}";
		}

		internal static ZipOptions GetZipOptions(TaskProxy t, string folder)
		{
			// Null means zipping is off; otherwise a missing "ZIP Filename" becomes an empty
			// string.
			if (!t.GetParameterBool("Zip File(s)", false)) { return null; }

			return new ZipOptions()
			{
				ZipFilename = t.GetParameterValue("ZIP Filename", ""),
				ZipFolder = folder,
				CurrentTask = t
			};
		}

		internal static ZipOptions GetZipOptionsWithFileName(TaskProxy t, string zipFilename, string folder)
		{			
			return new ZipOptions()
			{
				ZipFilename = zipFilename,
				ZipFolder = folder,
				CurrentTask = t
			};
		}
	}
}
