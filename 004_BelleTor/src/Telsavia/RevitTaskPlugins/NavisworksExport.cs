/*
 * Exports a Revit document to Navisworks NWC files as a task plugin. Initialize must supply the
 * document and artifact folder before Execute runs. Execute reads task parameters into
 * NavisworksExportOptions, resolves the views, builds a file name per view from a template,
 * exports each one, and can write an XML metadata file beside it. CanProcessTask claims a task
 * only when the exporter is available and demo mode is off. Results and errors go back through the
 * TaskProxy's output, error and activity fields, and log messages go to both the Revit journal and
 * the task log.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Telsavia.PluginAPI;
using System.Reflection;
using System.IO;
using Telsavia.RevitPluginAPI;
using System.Diagnostics;
using Clarity.SysUtils;

namespace Telsavia.RevitTaskPlugins
{
    public partial class NavisworksExport : ITaskPlugin, IRevitTaskPlugin
    {
        private Document _doc;
        private string _originalTitle;
        private string _targetFolder;
        private TaskProxy _currentTask;
        /// <summary>
        /// Static, so the "exporter unavailable" message is logged once per process rather than
        /// once per task or instance.
        /// </summary>
        private static bool _AlreadyToldThemWeCantDoIt = false;
        private string _configXMLHeader = "This task requires that the Autodesk Navisworks Exporters for Revit are installed on your task server(s).";
        /// <summary>
        /// Set per task from the "Include Metadata file" parameter; false unless the task turns it
        /// on.
        /// </summary>
        private bool _makeXMLs;



        #region Implementation of ITaskPlugin

        public void GetPlugInOptions(PluginDescriptor plugIn)
        {
            // Declares one optional textbox parameter, Worksets, defaulting to ALL, which this
            // plugin hands to the host through plugIn.Set.
            String defaultTokens = "<PlatformParameters><PlatformParameter type=\"Textbox\"  name=\"Worksets\" default=\"ALL\" hintTip=\"OPTIONAL: Select the worksets that should be Opened when the model is loaded for this task.\"  />" +
                "\u00A0 " +
                "</PlatformParameters>";

            plugIn.Set(GetCapabilities(), GetConfiguration(), GetSupportedScopes(), _configXMLHeader,
                GetHelpURL(), true, "", defaultTokens, "", "Print/Export", "", false, "RVT");
        }

        public string GetHelpURL()
        {
            return "index.htm#t=Admin_%26_Coordinators_Guide%2FTask_Automation%2FAvailable_Tasks%2FPrint_%26_Export_Tasks%2FNavisworks.htm";
        }

        public string[] GetCapabilities()
        {
            return new[] { "Navisworks" };
        }

        public string GetSupportedScopes()
        {
            return "File";
        }

        public string GetConfiguration()
        {
            // Any failure returns null. A missing resource gives a null stream, which makes the
            // StreamReader constructor throw inside the try.
            try
            {
                // Create a stream for the file in the installation folder
                Stream str = Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream("Telsavia.RevitTaskPlugins.NavisworksExport-Config.xml");
                string xml=null;
                using (StreamReader sr = new StreamReader(str))
                {
                    xml=sr.ReadToEnd();
                }
                return xml;
            }
            catch{ }
            return null;
        }





        public bool CanProcess(string taskType)
        {
            // The comparison ignores case; a null taskType throws here rather than returning
            // false.
            if (taskType.ToUpper() == "NAVISWORKS")
                return true;

            return false;
        }


        public bool CanProcessTask(TaskProxy t, TaskRunOptions pluginExtraData)
        {
            // Checked before demo mode, so on a machine without the exporter the demo flag is
            // never read.
            if (!Autodesk.Revit.DB.OptionalFunctionalityUtils.IsNavisworksExporterAvailable())
            {
                if (!_AlreadyToldThemWeCantDoIt)
                {
                    t.AddToLog("Unable to claim Navisworks Task on "+System.Environment.MachineName+" - but Navisworks Exporter not installed or available?",true);
                    _AlreadyToldThemWeCantDoIt = true;
                }
                return false;
            }

            string demoMode = System.Environment.GetEnvironmentVariable("REVITDEMOMODE", EnvironmentVariableTarget.Process);
            // Only the exact value "1" blocks claiming; any other value or an unset variable
            // allows it.
            if (!string.IsNullOrEmpty(demoMode) && demoMode == "1")
            {
                log("Unable to claim process the Navisworks export task! We are running in demo mode!");
                return false;
            }

            return CanProcess(t.TypeName);
        }


        public bool Execute(TaskProxy t)
        {
            // Initialize must be called first; this is the only guard.
            if (_doc == null)
                throw new Exception("The plugin has not been initialized with a document!");
            _currentTask = t;
            bool result = false;
            int i = 0;
            try
            {

                _originalTitle = System.IO.Path.GetFileName(t.OriginalPath);
                log("Original Title: " + _originalTitle);               
                // This early return skips the activity fields set at the end of the method.
                if (!Print_Helpers.MissingLinks.AreLinksOk(t, _doc))
                    return false;
                NavisworksExportOptions navisworksExportOptions = getOptionsFromParameters(t);
                String viewSpec = getTaskParameterValue(t, "View(s) To Export");
                log("Views To Export: " + viewSpec);
                this._makeXMLs = t.GetParameterBool("Include Metadata file", false);

                ViewSet viewsToPrint = new ViewSetFinder(_doc,_doc.Title,logViewSetFinderMessage).GetSpecifiedViews(viewSpec, true);
                log("Exporting " + viewsToPrint.Size + " view(s)...");
                List<string> logListOfViewsWithNoGeometry = new List<string>();
                // Taken before any export so that only files written by this run are collected
                // afterwards.
                DateTime currentTimeBeforeExportFindLatestModified = DateTime.Now;
                int viewCount = 0;
                foreach (View v in viewsToPrint)
                {
                    ++viewCount;
                    // Re-read on every pass so each view expands the template afresh, not the
                    // previous view's result.
                    string fileName = getTaskParameterValue(t, "NWC Filename");
                    // In Model scope no ViewId is set and no geometry check runs, so each view in
                    // the set triggers an export of the whole model.
                    if (navisworksExportOptions.ExportScope == NavisworksExportScope.View)
                    {
                        log(String.Format("  Exporting View ({0}/{1}: {2}", viewCount, viewsToPrint.Size, Clarity.RevitTaskUtils.ViewNameHelper.ViewName(v, _doc)));
                        navisworksExportOptions.ViewId = v.Id;
                        if (viewHasNoSuitableGeometry(v))
                        {
                            log("  View: " + Clarity.RevitTaskUtils.ViewNameHelper.ViewName(v, _doc) + " has no suitable geometry? Skipping...");
                            logListOfViewsWithNoGeometry.Add(Clarity.RevitTaskUtils.ViewNameHelper.ViewName(v,_doc));
                            continue;
                        }
                    }
                    // Without a template, the model's own name is used: "Tower.rvt" becomes
                    // "Tower.nwc", and "Tower.bak" becomes "Tower.bak.nwc".
                    if (fileName == null)
                    {
                        fileName = Path.GetFileName(t.OriginalPath);
                        if (fileName.ToUpper().EndsWith(".RVT"))
                            fileName = Path.ChangeExtension(fileName, ".nwc");
                        else
                            fileName = fileName + ".nwc";
                    }
                   fileName =  RevitUtils.ParseFileName(fileName, _doc, _originalTitle, (v == null || v.Name == null),t);
                   if (v != null && v.Name != null)
                        fileName = RevitUtils.ParseViewFileName(fileName, v, _doc, _originalTitle,t);
                   // [date] becomes year-month-day and [fulldate] adds hours and minutes, both
                   // taken from the clock at each export.
                   fileName = Clarity.SysUtils.KeywordReplacer.ReplaceKeyword(fileName, "[date]", DateTime.Now.ToString("yyyy-MM-dd"));
                   fileName = Clarity.SysUtils.KeywordReplacer.ReplaceKeyword(fileName, "[fulldate]", DateTime.Now.ToString("yyyy-MM-dd-HH-mm"));
                   log("  Exporting to Folder: " + _targetFolder + " Name: " + fileName);
                   // Has no effect if the folder already exists, so calling it on every pass is
                   // harmless.
                   System.IO.Directory.CreateDirectory(_targetFolder);
                   
                   _doc.Export(_targetFolder, fileName, navisworksExportOptions);
                    result = true; 
                    // Counts successful exports; this count goes into the activity message.
                    ++i;
                    if (_makeXMLs)
                    {
                        log("Making document metadata file...");
                        // ChangeExtension replaces the NWC name's extension, or appends ".xml" if
                        // it has none, so the metadata file sits beside the export.
                        string pdfFilename = Path.ChangeExtension(Path.Combine(_targetFolder, fileName), "xml");

                        AssociateXml.CreateViewSheetXML(new List<View>(new View[] { v }), _doc, pdfFilename, _originalTitle, "");

                    }
                }
                // Output files are found by modification time in the target folder, not from the
                // export call. Finding none only sets an error message; the result stays true.
                if (result)
                {
                    t.OutputFiles = Clarity.TaskPlugInUtility.FileHelper.RetrieveFilesSince(_targetFolder, currentTimeBeforeExportFindLatestModified);
                    if (t.OutputFiles == null || t.OutputFiles.Count == 0)
                        t.ErrorMessage = "The export process completed, but no files were produced?";
                }
                else
                {
                    // If the view set was empty and nothing was skipped, the method returns false
                    // with no error message set.
                    if(logListOfViewsWithNoGeometry.Count > 0)
                    {
                        t.ErrorMessage = "Specifed " + viewsToPrint.Size + " view(s) to print, but these views had no suitable geometry: " + String.Join(",",logListOfViewsWithNoGeometry);
                    }
                }
            }
            catch (ClarityException cexception)
            {
                t.ErrorMessage = cexception.Message;
                // Only this branch sets Status explicitly; the other catches fill in the message
                // and error type only.
                t.Status = TaskProxy.TaskStatusEnum.Error;
                t.ErrorNumber = (int)cexception.ClarityErrorCode;
                t.ErrorType = cexception.ErrorType;          
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException aex)
            {
                t.ErrorType = TaskProxy.TargetErrorType.Revit;                    
                t.ErrorMessage = aex.Message;
            }
            catch (Exception ex)
            {
                t.ErrorMessage = ex.Message;
                t.ErrorType = TaskProxy.TargetErrorType.System;                   
                log("Exception while processing Navisworks Export: " + ex.GetType().Name+": "+ex.Message + " Trace: " + ex.StackTrace);
            }
           
            // Runs after any caught exception too, so an error after one good export still reports
            // true with a count of one.
            t.CreateActivity = result;
            t.ActivityMessage = "Created " + i + " Navisworks NWC for File: " + Path.GetFileName(t.OriginalPath);
            t.ActivityURL = "{Base}/RevitFile/More/{Project}/{ModelPath}";
            return result;
        }


        public void Initialize(Document doc, string artifactFolder, TaskRunOptions extraData)
        {
            _doc = doc;
            // Exports always go into a "Navisworks" subfolder of the artifact folder.
            _targetFolder = System.IO.Path.Combine(artifactFolder, "Navisworks");
        }

        public DocumentOpeningOptions GetOpenOptions(TaskProxy t)
        {
            return DocumentOpeningOptions.DefaultOpeningOptions();
        }

        #endregion

        #region Internal Implementation

        private void log(string msg)
        {
            // Before Execute sets the current task, messages reach only the Revit journal.
            if (_doc != null)
                _doc.Application.WriteJournalComment("CLARITY:Navisworks:" + msg, false);
            if (_currentTask != null)
                _currentTask.AddToLog(msg,true);
        }

        private void logViewSetFinderMessage(string m)
        {
            log(m);
        }

        NavisworksExportOptions getOptionsFromParameters(TaskProxy t)
        {
            NavisworksExportOptions opts = new NavisworksExportOptions();

            var exportViews = getTaskParameterValue(t, "View(s) To Export");
            // Whole-model scope applies when the parameter is missing or equals [WHOLEMODEL],
            // ignoring case and surrounding spaces; any other value selects per-view export.
            if (exportViews == null || exportViews.ToUpper().Trim() == "[WHOLEMODEL]")
                opts.ExportScope = NavisworksExportScope.Model;
            else
                opts.ExportScope = NavisworksExportScope.View;
            String coords = getTaskParameterValue(t, "Coordinates");
            if (coords != null)
                opts.Coordinates = (NavisworksCoordinates)Enum.Parse(typeof(NavisworksCoordinates), coords, true);
            String parmOption = getTaskParameterValue(t, "Parameter Option");
            if (parmOption != null)
            {

                switch (parmOption.ToUpper())
                {
                    case "NONE":
                        opts.Parameters = NavisworksParameters.None;
                        break;
                    case "FOUND ELEMENTS":
                        opts.Parameters = NavisworksParameters.Elements;
                        break;
                    case "ALL":
                        opts.Parameters = NavisworksParameters.All;
                        break;
                    // An unknown option is logged and leaves the API default in place.
                    default:
                        log("Unexpected option for Parameter Option: " + parmOption);
                        break;
                }

            }
            String divideFile = getTaskParameterValue(t, "Divide File Into Levels");
            if (divideFile != null)
                opts.DivideFileIntoLevels = (divideFile.ToUpper() == "YES");

            String convertElementProperties = getTaskParameterValue(t, "Convert Element Properties");
            if (convertElementProperties != null)
                opts.ConvertElementProperties = (convertElementProperties.ToUpper() == "YES");

            opts.ConvertLights = t.GetParameterBool("Convert Lights", false);
            // Defaults differ: lights stay off and linked CAD formats are converted unless the
            // task says otherwise.
            opts.ConvertLinkedCADFormats = t.GetParameterBool("Convert Linked CAD Formats", true);

            String exportElementIDs = getTaskParameterValue(t, "Export ElementIds");
            if (exportElementIDs != null)
                opts.ExportElementIds = (exportElementIDs.ToUpper() == "YES");

            String exportLinks = getTaskParameterValue(t, "Export Links");
            if (exportLinks != null)
                opts.ExportLinks = (exportLinks.ToUpper() == "YES");

            String exportParts = getTaskParameterValue(t, "Export Parts");
            if (exportParts != null)
                opts.ExportParts = (exportParts.ToUpper() == "YES");

            String exportRoomAsAttribure = getTaskParameterValue(t, "Export Room As Attribute");
            if (exportRoomAsAttribure != null)
                opts.ExportRoomAsAttribute = (exportRoomAsAttribure.ToUpper() == "YES");

            String exportRoomGeometry = getTaskParameterValue(t, "Export Room Geometry");
            if (exportRoomGeometry != null)
                opts.ExportRoomGeometry = (exportRoomGeometry.ToUpper() == "YES");

            String exportURLs = getTaskParameterValue(t, "Export URLs");
            if (exportURLs != null)
                opts.ExportUrls = (exportURLs.ToUpper() == "YES");

            String findMissingMaterials = getTaskParameterValue(t, "Find Missing Materials");
            if (findMissingMaterials != null)
                opts.FindMissingMaterials = (findMissingMaterials.ToUpper() == "YES");


            double factor = t.GetParameterDouble("Faceting Factor", 1.0);
            opts.FacetingFactor = factor;
            return opts;
        }

        private string getTaskParameterValue(TaskProxy t, string paramName)
        {
            // Name matching is exact and case-sensitive, and the first match wins. Null means the
            // parameter is absent, which callers treat differently from an empty value.
            TaskParameterProxy p = (from tp in t.TaskParameters
                     where tp.Name == paramName
                     select tp).FirstOrDefault();
            if (p == null)
                return null;
            return p.Value;
        }

        private ElementId getSpecificView(string name)
        {
            FilteredElementCollector coll = new FilteredElementCollector(_doc);
            coll.OfClass(typeof(View));
            // Names are compared ignoring case. Among several views with the same name, the first
            // 3D view is chosen below, otherwise the first match.
            List<View> views = coll.ToElements().Where(e => e.Name.ToUpper() == name.ToUpper()).Cast<View>().ToList();
            if (views != null && views.Count > 0)
            {
                View foundPreferred = views.FirstOrDefault(v => v.ViewType == ViewType.ThreeD);
                if (foundPreferred != null)
                    return foundPreferred.Id;
                else
                    return views[0].Id;
            }
            throw new ApplicationException("No view named '" + name + "' was found in model: " + _originalTitle);
        }

        private void processOutputFiles(TaskProxy t)
        {
            // Output files are gathered only when the task's server name differs from this
            // machine, ignoring case. Directory.GetFiles throws if the target folder does not
            // exist.
            if (t.Server.ToUpper() != Environment.MachineName.ToUpper())
            {
                // Not on the server that ran the task, pull back outputs to the server node for now!
                string[] allFiles = Directory.GetFiles(_targetFolder, "*.*", SearchOption.AllDirectories);
                if (allFiles == null || allFiles.Length == 0)
                    return; 
                t.OutputFiles = new List<string>(allFiles);

            }
        }


        #endregion

    }
}
