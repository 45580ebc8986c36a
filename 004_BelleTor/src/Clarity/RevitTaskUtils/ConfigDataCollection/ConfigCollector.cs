/*
 * Gathers a model's configuration entries into one ModelConfigData record. ConfigDataCollector
 * builds a fixed list of IConfigDataProvider collectors at construction, and GetModelData runs
 * each one in that order and concatenates their non-empty results under a name and ID taken from
 * the document title. The category and PDF-settings collectors shown here share
 * ConfigCollectorBase for the document, display name and logger. Serialize turns the finished
 * record into JSON.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    /// <summary>
    /// Shared state for collectors; the name is only used in log messages.
    /// </summary>
    internal class ConfigCollectorBase
    {
        protected Document _doc;
        protected readonly string _name;
        protected Autodesk.Revit.ApplicationServices.Application _app;
        protected Action<string, bool> _logF;

        internal ConfigCollectorBase(Autodesk.Revit.ApplicationServices.Application app, Document doc, string name, Action<string, bool> logF)
        {
            _doc = doc;
            _app = app;
            _logF = logF;
            _name = name;
            // A null or empty name falls back to doc.Title, so doc must not be null here.
            if (string.IsNullOrEmpty(_name))
            {
                _name = doc.Title;
            }
        }
        internal void log(string msg)
        {
            // Always passes false as the second argument; a null logger just drops the message.
            _logF?.Invoke(msg, false);
        }
    }
    internal class CategoryConfigCollector : ConfigCollectorBase, IConfigDataProvider
    {
        internal CategoryConfigCollector(Autodesk.Revit.ApplicationServices.Application app, Document doc, string name, Action<string, bool> logF)
            : base(app, doc, name, logF)
        {
        }
        IList<ConfigDataModel> IConfigDataProvider.Get()
        {
            IList<ConfigDataModel> configData = new List<ConfigDataModel>();
            try
            {
                // An exception partway through keeps the categories already added, and the count
                // below is still logged.
                foreach (Category cat in _doc.Settings.Categories)
                {
                    String type = "";
                    // Categories whose BuiltInCategory casts to -1 are skipped, and of the rest
                    // only those visible in the UI are kept; OtherInfo records the enum name.
                    if ((long)cat.BuiltInCategory != -1)
                    {
                        type = cat.BuiltInCategory.ToString();
                        if (cat.IsVisibleInUI)
                        {
                            configData.Add(new ConfigDataModel
                            {
                                Name = cat.Name,
                                OtherInfo = type,
                                Type = "Category"
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log($"Encountered an exception while trying to retrieve categories: {ex.GetType().Name}: {ex.Message}");
            }

            log($"Found {configData.Count} Categories in {_name}");

            return configData;
        }
    }
    internal class ExportPdfConfigCollector : ConfigCollectorBase, IConfigDataProvider
    {
        public ExportPdfConfigCollector(Autodesk.Revit.ApplicationServices.Application app, Document doc, string name, Action<string, bool> logF)
            : base(app, doc, name, logF)
        {
        }
        IList<ConfigDataModel> IConfigDataProvider.Get()
        {
            List<ConfigDataModel> retVal = new List<ConfigDataModel>();

            log("Collecting Export PDF Settings from Model " + _doc.Title);

            var epdfse = new FilteredElementCollector(_doc);
            // Every ExportPDFSettings element in the document becomes one entry named after it,
            // with empty OtherInfo.
            epdfse.OfClass(typeof(ExportPDFSettings));
            var epdfseCollection = epdfse.ToElements();

            if (epdfseCollection == null)
            {
                return retVal;
            }

            foreach (var epdfss in epdfseCollection)
            {
                retVal.Add(new ConfigDataModel
                {
                    Name = epdfss.Name,
                    OtherInfo = "",
                    Type = "ExportPDFSettings"
                });
            }

            log($"Found {retVal.Count} Export PDF Settings in {_name}");

            return retVal;
        }
    }
    internal class ConfigDataCollector
    {
        private Document _doc;
        private Autodesk.Revit.ApplicationServices.Application _app;
        private List<IConfigDataProvider> _configsToCollect;

        internal ConfigDataCollector(Autodesk.Revit.ApplicationServices.Application app, Document doc, Action<string, bool> logF)
        {
            _doc = doc;
            _app = app;
            String modelName = _doc.Title;
            // Strips the nine-character "_detached" suffix so the collectors log the base name,
            // e.g. "Tower_detached" becomes "Tower".
            if (modelName.EndsWith("_detached"))
            {
                modelName = modelName.Substring(0, modelName.Length - 9);
            }

            _configsToCollect = new List<IConfigDataProvider>();
            // This order is the order in which entries appear in ModelConfigData.ConfigData.
            _configsToCollect.Add(new SheetSetCollector(app, doc, modelName, logF));
            _configsToCollect.Add(new SheetParameterCollector(app, doc, modelName, logF));
            _configsToCollect.Add(new ExportPdfConfigCollector(app, doc, modelName, logF));
            _configsToCollect.Add(new WorksetCollector(app, doc, modelName, logF));
            _configsToCollect.Add(new View3DCollector(app, doc, modelName, logF));
            _configsToCollect.Add(new CategoryConfigCollector(app, doc, modelName, logF));
        }

        public static string Serialize(ModelConfigData mcd)
        {
            return JsonSerializer.Serialize(mcd);
        }

        internal ModelConfigData GetModelData(string clarityProjectId)
        {
            // A null doc or app returns null rather than an empty record; the log helper needs
            // _app.
            if (_doc == null)
            {
                return null;
            }

            if (_app == null)
            {
                return null;
            }

            ModelConfigData mcd = new ModelConfigData();

            try
            {
                log("Initializing model data");

                String modelName = _doc.Title;
                if (modelName.EndsWith("_detached"))
                {
                    modelName = modelName.Substring(0, modelName.Length - 9);
                }

                // ModelName keeps the bare name, while the ID below is hashed from the name with
                // ".rvt" added, e.g. "Tower" hashes "Tower.rvt"; a name already ending in "rvt",
                // in any case, is used as is.
                mcd.ModelName = modelName;

                if (!modelName.ToLower().EndsWith("rvt"))
                {
                    modelName += ".rvt";
                }

                // The ID is the string's hash code written as text, so equal names give equal IDs
                // within one run.
                mcd.ModelId = modelName.GetHashCode().ToString();
                mcd.ClarityProject = clarityProjectId;
                mcd.LastUpdated = DateTime.UtcNow.ToString();

                List<ConfigDataModel> modelData = new List<ConfigDataModel>();

                log("Collecting config data");
                foreach (IConfigDataProvider t in _configsToCollect)
                {
                    IList<ConfigDataModel> configData = t.Get();
                    // Null or empty provider results are skipped, so ConfigData holds only real
                    // entries.
                    if (configData != null && configData.Count > 0)
                    {
                        modelData.AddRange(configData);
                    }
                }

                mcd.ConfigData = modelData;
            }
            catch (Exception ex)
            {
                // On failure the partly filled record is still returned; ConfigData is left
                // unassigned here if a provider threw.
                log($"Unable to get model data for: {_doc.Title}. Details: {ex.Message}");
            }

            return mcd;
        }

        private void log(string msg)
        {
            // Writes to the console and to the Revit journal, not to the logF passed to the
            // collectors.
            Console.WriteLine(msg);
            _app.WriteJournalComment(msg, false);
        }
    }
}
