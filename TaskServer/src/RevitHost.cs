#if REVIT
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection;
using Telsavia.PluginAPI;
using Telsavia.RevitPluginAPI;

namespace Clarity.TaskServerWinService
{
	/// <summary>
	/// Runs Revit plug-ins inside the Revit session (here the stand-in's application): the task's
	/// model is opened with the plug-in's open options, the plug-in is initialised with it and run,
	/// and the model's configuration is exported beside the artifacts (taskModelConfigData.json).
	/// </summary>
	internal partial class TaskServerService
	{
		private Application _revit;

		partial void RunInHost(ITaskPlugin plugin, TaskProxy proxy, string artifactFolder, TaskRunOptions options, ref bool handled, ref bool done)
		{
			var revitPlugin = plugin as IRevitTaskPlugin;
			if (revitPlugin == null)
				return;
			handled = true;
			if (_revit == null)
				_revit = new Application();

			var openOptions = revitPlugin.GetOpenOptions(proxy);
			if (!File.Exists(proxy.OriginalPath))
				throw new FileNotFoundException("The task's model was not found: " + proxy.OriginalPath, proxy.OriginalPath);
			var revitOptions = new OpenOptions
			{
				Audit = openOptions.Audit,
				DetachFromCentralOption = !openOptions.DetachModel ? DetachFromCentralOption.DoNotDetach
					: openOptions.DetachDiscardWorksets ? DetachFromCentralOption.DetachAndDiscardWorksets
					: DetachFromCentralOption.DetachAndPreserveWorksets,
			};
			proxy.AddToLog("Opening model " + proxy.OriginalPath, true);
			var doc = _revit.OpenDocumentFile(ModelPathUtils.ConvertUserVisiblePathToModelPath(proxy.OriginalPath), revitOptions);
			try
			{
				revitPlugin.Initialize(doc, artifactFolder, options);
				done = plugin.Execute(proxy);
				if (done && string.IsNullOrEmpty(proxy.ErrorMessage))
				{
					ModelConfigExporter.SerializeRevitPopulatedValues(_revit, doc, proxy, artifactFolder);
					var configData = Path.Combine(artifactFolder, ModelConfigExporter.REVIT_MODEL_DATA_FILENAME);
					if (File.Exists(configData) && (proxy.OutputFiles == null || !proxy.OutputFiles.Contains(configData)))
						proxy.OutputFiles = new System.Collections.Generic.List<string>(proxy.OutputFiles ?? new string[0]) { configData };
				}
			}
			finally
			{
				doc.Close(false);
			}
		}
	}
}
#endif
