using System;
using System.IO;
using Autodesk.Revit.DB;
using Telsavia.PluginAPI;
using Telsavia.RevitPluginAPI;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>
    /// The PDF task plug-in: prints the task's views and sheets of the open model through a PDF
    /// driver (PDFClarityFileTypeCreator), combined into one file or one file per view.
    /// </summary>
    public class PDFClarityFileType : ITaskPlugin, IRevitTaskPlugin
    {
        internal const string TaskType = "RVT.PDF";

        private Document _doc;
        private string _targetFolder;
        private TaskRunOptions _options;

        public void GetPlugInOptions(PluginDescriptor plugIn)
        {
            plugIn.Set(GetCapabilities(), null, "File", "", "", true, "", "", "", "Print/Export", "", false, "RVT");
        }

        public string[] GetCapabilities()
        {
            return new[] { TaskType };
        }

        public bool CanProcess(string taskType)
        {
            return string.Equals(taskType, TaskType, StringComparison.OrdinalIgnoreCase);
        }

        public bool CanProcessTask(TaskProxy t, TaskRunOptions pluginExtraData)
        {
            return CanProcess(t.TypeName);
        }

        public bool Execute(TaskProxy t)
        {
            if (_doc == null)
                throw new Exception("The plugin has not been initialized with a document!");
            var paramsIn = new PDFParam { Doc = _doc, TargetFolder = _targetFolder, SupportsProgress = t.SupportsProgress && _options?.ProgressCallback != null };
            var creator = new PDFClarityFileTypeCreator(paramsIn, t, PDFDriverFactory.CUSTPDF_WRITER, _options?.ProgressCallback);
            return creator.execute(t);
        }

        public void Initialize(Document doc, string artifactFolder, TaskRunOptions extraData)
        {
            _doc = doc;
            _options = extraData;
            // All PDFs go into a "PDF" subfolder of the artifact folder.
            _targetFolder = Path.Combine(artifactFolder, "PDF");
        }

        public DocumentOpeningOptions GetOpenOptions(TaskProxy t)
        {
            return DocumentOpeningOptions.DefaultOpeningOptions();
        }
    }
}
