using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Clarity.RevitTaskUtils;
using Telsavia.PluginAPI;
using Telsavia.RevitTaskPlugins.Print_Helpers;
using AD = Autodesk.Revit.DB;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>What the PDF plug-in hands to the print job: the open model and where its output goes.</summary>
    class PDFParam
    {
        internal Document Doc { get; set; }
        internal string TargetFolder { get; set; }
        internal bool SupportsProgress { get; set; }
    }

    /// <summary>
    /// The print job's state and the steps that do not depend on how the views are collated: the
    /// task's print options, the PDF driver, the file names, and submitting views to Revit's
    /// PrintManager.
    /// </summary>
    abstract class PDFClarityCreatorBase
    {
        internal const string WaitTimeParameter = "Max Wait Time Per Sheet";

        /// <summary>Counts the print jobs of this process; the first one sets its print options up twice.</summary>
        protected static int _pdfJobNumber;

        protected readonly Document _doc;
        protected readonly Autodesk.Revit.ApplicationServices.Application _app;
        protected readonly TaskProxy _task;
        protected readonly string _targetFolder;
        protected readonly string _originalTitle;
        protected readonly string _baseName;
        protected readonly bool _supportsProgress;
        protected readonly IPDFDriver pdfDriver;
        protected readonly ViewSetFinder _viewSetFinder;
        protected readonly PrintSettingsManager _printSettingsMgr;
        protected readonly bool _printSingle;
        protected readonly bool _printAndCombine;
        protected readonly bool _printMultiViaRevit;
        protected readonly bool _makeXMLs;
        protected readonly double _waitTimePerSheet;
        protected ZipOptions _zipOptions;
        protected TaskProgressStats _progressStatus;
        protected PrintManager _printManager;
        protected string _outputFile;

        protected string PrinterName { get; }
        /// <summary>The driver writes PDF files (not paper).</summary>
        protected bool PrintToFile { get; }

        /// <summary>
        /// No task parameter names how the views are collated, so they go into one combined file
        /// put together here (Clarity collation).
        /// </summary>
        protected PDFClarityCreatorBase(PDFParam paramsIn, TaskProxy t, string defDriver)
        {
            _task = t;
            _doc = paramsIn.Doc;
            _app = _doc?.Application;
            _targetFolder = paramsIn.TargetFolder;
            _supportsProgress = paramsIn.SupportsProgress;
            _originalTitle = _doc != null ? _doc.Title : Path.GetFileName(t.OriginalPath);
            _baseName = Path.GetFileNameWithoutExtension(_originalTitle);

            // The host names the machine's PDF driver; else the plug-in's default.
            PrinterName = string.IsNullOrEmpty(t.PDFDriverName) ? defDriver : t.PDFDriverName;
            pdfDriver = PDFDriverFactory.GetDriver(PrinterName, t);
            PrintToFile = !pdfDriver.IsToPrinter();

            _printSingle = true;
            _printAndCombine = true;
            _makeXMLs = t.GetParameterBool("Include Metadata file", false);
            _waitTimePerSheet = Math.Max(t.GetParameterDouble(WaitTimeParameter, pdfDriver.MinWaitTimeInSeconds), pdfDriver.MinWaitTimeInSeconds);
            _zipOptions = ZipOptions.GetZipOptions(t, _targetFolder);
            _viewSetFinder = new ViewSetFinder(_doc, _originalTitle, log);
            _printSettingsMgr = new PrintSettingsManager(log);
        }

        protected void log(string msg)
        {
            log(msg, false);
        }

        protected void log(string msg, bool visible)
        {
            logToJournal(msg);
            _task.AddToLog(msg, visible);
        }

        protected void logToJournal(string msg)
        {
            _app?.WriteJournalComment("CLARITY:PDF:" + msg, false);
        }

        protected void createTargetDirectory(string folder)
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Names the combined output file and sets the print manager up from the task: this
        /// driver, printing the selected views, zoom and paper size.
        /// </summary>
        protected void getOptionsFromParameters(TaskProxy t, string divideFilePart, bool logOptions)
        {
            _outputFile = Path.Combine(_targetFolder, PDFOptions.GetCombinedPrintFilename(t, _doc, _originalTitle) + divideFilePart + ".pdf");
            _printManager.SelectNewPrintDriver(PrinterName);
            _printManager.PrintRange = PrintRange.Select;
            var parameters = _printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            var zoom = PDFOptions.getZoom(t);
            parameters.ZoomType = zoom.Item1;
            if (zoom.Item1 == ZoomType.Zoom)
                parameters.Zoom = zoom.Item2;
            _printSettingsMgr.PaperSize = "Use default paper size in model";
            _printManager.Apply();
            if (logOptions)
                log($"PDF options: driver {PrinterName}, output {_outputFile}, zoom {parameters.ZoomType} {parameters.Zoom}, wait {_waitTimePerSheet} s per sheet");
        }

        protected void printPrinterHeightAndWidthForSize(TaskProxy t)
        {
            var paper = _printSettingsMgr.PaperSize;
            if (PDFOptions.UseDefaultPaperSize(paper, true))
                log("Paper size: the model's default (" + _printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperSize?.Name + ")");
            else
                log("Paper size: " + paper + " (" + PDFOptions.GetPaperSizeAsRevitPaperFormatSize(paper) + ")");
        }

        /// <summary>The file that view v prints to, when each view has a file of its own; the driver is pointed at it.</summary>
        protected string setPrintFile(TaskProxy t, AD.View v)
        {
            string name = _baseName + " - ";
            if (v is ViewSheet sheet)
                name += sheet.SheetNumber + " - ";
            name += ViewNameHelper.ViewName(v, _doc);
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '-');
            string fullFile = Path.Combine(_targetFolder, name + ".pdf");
            pdfDriver.PrintSetup(fullFile, _targetFolder);
            var outputs = t.OutputFiles == null || t.OutputFiles.IsReadOnly ? new List<string>(t.OutputFiles ?? new string[0]) : t.OutputFiles;
            outputs.Add(fullFile);
            t.OutputFiles = outputs;
            return fullFile;
        }

        /// <summary>
        /// Prints through Revit. One view (not the sheet set) goes to the driver. The current sheet
        /// set goes to the driver as one file per view when a folder is given (the ViewPrinting
        /// handler names each), else Revit prints it into the single file.
        /// </summary>
        protected bool printManagerSubmit(string file, AD.View v, string folder, bool printViewSet)
        {
            _printManager.PrintToFileName = file;
            if (!printViewSet)
            {
                _printManager.PrintToFile = false;
                _printSettingsMgr.Add(v);
                return _printManager.SubmitPrint(v);
            }
            _printManager.PrintRange = PrintRange.Select;
            _printManager.PrintToFile = folder == null && PrintToFile;
            _printManager.CombinedFile = folder == null;
            foreach (AD.View each in _printManager.ViewSheetSetting.CurrentViewSheetSet.Views)
                _printSettingsMgr.Add(each);
            return _printManager.SubmitPrint();
        }

        protected void PostSubmit(string file, AD.View v)
        {
            pdfDriver.PostSubmit();
        }

        protected void PostSubmit(string folder, IList<AD.View> views)
        {
            pdfDriver.PostSubmit();
        }
    }

    /// <summary>The paper size asked for and the sheets printed on it, for the log.</summary>
    class PrintSettingsManager
    {
        private readonly Action<string> _log;
        private readonly List<string> _printed = new List<string>();

        internal PrintSettingsManager(Action<string> log)
        {
            _log = log;
        }

        internal string PaperSize { get; set; } = "";

        internal void Add(AD.View v)
        {
            if (v != null)
                _printed.Add(v is ViewSheet s ? s.SheetNumber : v.Name);
        }

        internal void OutputAllSizes()
        {
            if (_printed.Count == 0)
                return;
            _log($"Paper size {PaperSize}: {_printed.Count} view(s)/sheet(s): {string.Join(", ", _printed.Distinct())}");
        }
    }
}
