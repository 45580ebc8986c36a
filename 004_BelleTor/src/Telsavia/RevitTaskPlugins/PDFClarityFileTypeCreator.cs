/*
 * Prints a set of Revit views or sheets to PDF for one task and reports the produced files back on
 * that task. execute is the entry point: it checks the document and its links, opens a transaction
 * that its finally block rolls back, and picks the views, either from a subtask's ids or from the
 * task's view/sheet set, possibly split so that this task keeps only the first chunk. It then
 * reads the options and takes one of four print routes. Two routes give one combined file:
 * per-view files merged from a temp folder, or one submit of a whole sheet set. Two give a file
 * per view: per-view submits driven by this class, or one Revit submit whose ViewPrinting handler
 * names each file. Afterwards files are checked by polling, optionally zipped with XML metadata,
 * and listed as the task's outputs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Telsavia.PluginAPI;
using Telsavia.RevitPluginAPI;
using Telsavia.RevitTaskPlugins.Print_Helpers;
using AD = Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Clarity.PluginAPI.DivideTasks;
using Clarity.RevitTaskUtils;
using Clarity.SysUtils;
using Clarity.TaskPlugInUtility;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>
    /// Supports PDF Printing
    /// </summary>
    class PDFClarityFileTypeCreator: PDFClarityCreatorBase
    {
        /// <summary>
        /// Incremented once per ViewPrinting event in the Revit-collated per-view route, so it
        /// counts the views for which a per-view output file was set up on the driver.
        /// </summary>
        private int _count;

        /// <summary>
        /// Created by watchForCreatedFileByClarityPDF only when the printer name equals claritypdf
        /// in any casing, and null otherwise; execute's finally block detaches its Created handler.
        /// </summary>
        private FileSystemWatcher _outputWatcherClarityPDF = null;

        internal PDFClarityFileTypeCreator(PDFParam paramsIn, TaskProxy t, string defDriver, TaskRunOptions.ITaskProgressCallback progressCallback)
                : base(paramsIn, t, defDriver)
        {
            // The progress reporter is obtained only when _supportsProgress is set, so
            // _progressStatus may be unset and every use of it below is guarded by that flag.
            if (_supportsProgress)
            {
                _progressStatus = TaskProgressStats.Get(progressCallback);
            }
        }

        /// <summary>
        /// Because if we use Clarity Collation, PDF Driver seems to use a different set of directories to 
        /// manage printing.
        /// </summary>
        private void watchForCreatedFileByClarityPDF()
        {
            // Starts from a fixed folder under the user's local application data. If that folder
            // is missing, the first folder there whose lowercase name contains custpdf is used
            // instead.
            string userDataDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\CUSTPDF Writer\\";
            if (!Directory.Exists(userDataDir))
            {
                // CustPDF Writer folder not found. Look for another that contains it...
                var candidates = (
                                    from s in
                                    Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                                    where s.ToLower().Contains("custpdf")
                                    select s)
                                .ToList();

                // The candidates come from a listing of existing directories, so the Exists check
                // below normally passes on the first one; the loop still logs and skips any folder
                // that is gone by the time it is checked.
                log(String.Format("Found {0} ClarityPDF Folders.", candidates.Count));
                foreach (var adjustedPath in candidates)
                {
                    log("Found ClarityPDF Folder: " + adjustedPath + ".");
                    if (Directory.Exists(adjustedPath))
                    {
                        userDataDir = adjustedPath;
                        break;
                    }
                    else
                    {
                        log("Unable to watch ClarityPDF Folder: " + adjustedPath + ".");
                    }
                }

                // When no folder is found, no watcher is created and _outputWatcherClarityPDF
                // stays null, which execute's cleanup handles through its null check.
                if (!Directory.Exists(userDataDir))
                {
                    // Still didn't find anything... bail out.
                    return;
                }
            }

            log("Watching Clarity Collation Folder: " + userDataDir + ".");
            // Watches every file name in that folder (top level only, the FileSystemWatcher
            // default) and only logs creations; it plays no part in deciding whether printing
            // succeeded.
            _outputWatcherClarityPDF = new FileSystemWatcher(userDataDir, "*.*");
            _outputWatcherClarityPDF.Created += _outputWatcher_CreatedViaClarityPDF;

            // Events flow only after EnableRaisingEvents is set, and execute's finally block
            // checks this same flag before detaching the handler.
            _outputWatcherClarityPDF.EnableRaisingEvents = true;
        }

        /// <summary>
        /// FileSystemWatcher raises this on a thread pool thread rather than Revit's thread; it
        /// only passes a timestamped line to logToJournal.
        /// </summary>
        private void _outputWatcher_CreatedViaClarityPDF(object sender, FileSystemEventArgs e)
        {
            logToJournal(DateTime.Now.ToString() + " : Detected Creation of file by ClarityPDF: " + e.FullPath + ".");
        }

        /// <summary>
        /// Journal-only handler, attached only while the combine route or the per-view route driven
        /// by this class runs; it does not touch file names.
        /// </summary>
        private void _app_ViewPrintedGenericLogging(object sender, Autodesk.Revit.DB.Events.ViewPrintedEventArgs e)
        {
            logToJournal("Printed Clarity Collation view: " + e.View.Name);
        }

        /// <summary>
        /// Journal-only companion to the handler above, attached and detached at the same points.
        /// </summary>
        private void _app_ViewPrintingGenericLogging(object sender, Autodesk.Revit.DB.Events.ViewPrintingEventArgs e)
        {
            logToJournal("Printing Clarity Collation view: " + e.View.Name);
        }

        /// <summary>
        /// Logs the title of the document that an export event reports.
        /// </summary>
        private void _app_FileExported(object sender, Autodesk.Revit.DB.Events.FileExportedEventArgs e)
        {
            logToJournal("File Exported: " + e.Document.Title);
        }

        /// <summary>
        /// Attached only for the printIndividualViaRevit route. Revit raises this before each view
        /// of the single multi-view submit, so this is where each view gets its own file: the name
        /// from getStandardRevitFilename plus .pdf, joined to _targetFolder, is handed to
        /// pdfDriver.PrintSetup. e.Index is zero-based, hence the +1 in the log line.
        /// </summary>
        private void _app_ViewPrinting(object sender, Autodesk.Revit.DB.Events.ViewPrintingEventArgs e)
        {
            string filename = getStandardRevitFilename(_baseName, e.View) + ".pdf";
            string fullFile = Path.Combine(_targetFolder, filename);
            pdfDriver.PrintSetup(fullFile, _targetFolder);
            _count++;
            log(String.Format("Printing view: {0}/{1}: {2}: {3}", e.Index + 1, e.TotalViews, RevitUtils.GetViewDescription(e.View, _doc), filename), true);
        }

        /// <summary>
        /// Rebuilds the same file name only for the journal line, and advances progress once for
        /// each printed view.
        /// </summary>
        private void _app_ViewPrinted(object sender, Autodesk.Revit.DB.Events.ViewPrintedEventArgs e)
        {
            string filename = getStandardRevitFilename(_baseName, e.View) + ".pdf";
            logToJournal(String.Format("Printed view: {0}/{1}: {2}", e.Index + 1, e.TotalViews, filename));
            if (_supportsProgress)
            {
                _progressStatus.OnProgress(String.Format("Printed View ({0}/{1})  - {2})", e.Index + 1, e.TotalViews, e.View.Name));
            }
        }
        
        /// <summary>
        /// Returns true only when the chosen route reports success; in the single-file routes the
        /// final output file must also exist. The error type starts as Revit, and only the general
        /// exception handler changes it to System.
        /// </summary>
        public bool execute(TaskProxy t)
        {
            t.ErrorType = TaskProxy.TargetErrorType.Revit;
            TaskDivider<View> std = null;
            Transaction trans = null;
            bool success = false;
            string divideFilePart = string.Empty;
            try
            {
                // Thrown inside the try, so the general handler below records it as a System
                // error; trans is still null, so nothing is rolled back.
                if (_doc == null)
                {
                    throw new Exception("The plugin has not been initialized with a document!");
                }
                // Returns before any transaction exists. The finally block still runs driver
                // cleanup, but the activity fields at the end of the method are not set on this
                // path.
                if (!MissingLinks.AreLinksOk(t, _doc))
                {
                    return false;
                }

                DateTime startingTime = DateTime.Now;
                // _pdfJobNumber is not reset here, so only a job whose count is 1 or less after
                // this increment repeats the option setup further down.
                _pdfJobNumber += 1;
                // Every document change this task makes, including the temporary sheet sets that
                // the print helpers save, happens inside this transaction, which the finally block
                // rolls back instead of committing.
                trans = new Transaction(_doc, "PDF Task");
                trans.Start();
                _printManager = PDFUtilities.GetPrintManager(_doc, PrinterName, t.TaskLogger);
                
                IList<View> viewsToPrint = null;

                // The split settings tell whether this run is already a subtask that was handed
                // explicit view ids, or a parent that may split its own view list.
                ITaskSplitSettings ctd = DivideOptions.CreateDefault(t);
                bool didDivide = false;
                if (ctd.IsSubTask)
                {
                    log("Retrieving the views to process from our subtask list...", false);
                    // A subtask prints exactly the views whose ids it was given, and passes the
                    // combined suffix from the split settings on to option setup as
                    // divideFilePart.
                    viewsToPrint = RevitViewTaskDivider.GetSubSet(_doc, ctd.SubTaskItemIds);
                    divideFilePart = "-" + ctd.SubTaskItemCombinedSuffix;
                }
                else
                {
                    // Parent path: views come from the task's View/Sheet Set To Print parameter,
                    // and a divider sized by BatchSize then decides whether to split them.
                    viewsToPrint = _viewSetFinder.getViewsToPrint(t.GetParameterValue("View/Sheet Set To Print"));

                    //New Divide and Conquer Parallel Processing 2023-02-03:
                    if (viewsToPrint != null && viewsToPrint.Count > 0)
                    {
                        std = new TaskDivider<View>(t, new RevitViewTaskDivider(ctd.BatchSize, viewsToPrint.ToArray()), null);
                        didDivide = std.ShouldDivide();
                        // Any zip option cancels splitting, whatever ShouldDivide returned, as the
                        // log line states.
                        if (ProducesAZip())
                        {
                            t.AddToLog("Print single/Zipping is not supported when dividing tasks. The task will run without dividing into sub tasks.", true);
                            didDivide = false;
                        }
                        if (didDivide)
                        {
                            t.AddToLog("Dividing and Conquering: " + viewsToPrint.Count + " views.", true);
                            // Divide returns only the chunk this task keeps, and the suffix always
                            // names it set 1 of ChunkCount; for example, three chunks give
                            // -Set_[1]_of_[3].
                            viewsToPrint = std.Divide();
                            divideFilePart = "-Set_[1]_of_[" + std.ChunkCount + "]";
                            t.AddToLog(" => Resetting to process " + viewsToPrint.Count + " views in THIS task.", true);
                        }
                    }
                }
                // Reached with an empty list from either path. The task gets an error status and
                // number, and the finally block still cleans up and rolls back.
                if (viewsToPrint == null || viewsToPrint.Count == 0)
                {
                    t.Status = TaskProxy.TaskStatusEnum.Error;
                    t.ErrorType = TaskProxy.TargetErrorType.Revit;
                    t.ErrorMessage = "NOTE: There were no printable views that matched the request";
                    t.ErrorNumber = 102;
                    log("NOTE: There were no printable views that matched the request");
                    return false;
                }
                log("Found: " + viewsToPrint.Count + " view(s) to print");
                getOptionsFromParameters(t, divideFilePart, true);
                // On the first job the print manager is fetched again and the options are read a
                // second time with the last argument false, as the log line says, to get past a
                // first-run issue.
                if (_pdfJobNumber <= 1)
                {
                    log("re-doing parameter set up a second time, to avoid first time issue...");
                    _printManager = PDFUtilities.GetPrintManager(_doc, PrinterName, t.TaskLogger);
                    getOptionsFromParameters(t, divideFilePart, false);
                }
                printPrinterHeightAndWidthForSize(t);
                PDFUtilities.CheckForceViewTemplate(_doc, t, viewsToPrint);
                if (_supportsProgress) 
                {
                    // The progress total is set to two steps per view, for example 20 for 10
                    // views.
                    _progressStatus.InitCount(viewsToPrint.Count * 2);
                    _progressStatus.SetProgressMessage("Found: " + viewsToPrint.Count + " view(s) to print");
                }
                createTargetDirectory(_targetFolder);

                // A fresh folder under the system temp path, named with the current tick count,
                // holds the per-view files of the combine route. It is deleted only at the end of
                // the single-file branch.
                string dir = Path.GetTempPath();
                var tempDir = FileSystemHelper.CombineAndCreate(dir, "ClarityPDF" + DateTime.Now.Ticks);
                log("Uses Named SheetSet: " + _viewSetFinder.UsesNamedSet);
                string metaDataFile = "";

                // The font check runs only when the task asks for it; the parameter defaults to
                // false.
                if (t.GetParameterBool("Check for installed font", false))
                {
                    FontChecker fc = new FontChecker(_doc, t.AddToLog);
                    fc.CheckInModel(viewsToPrint);
                }

                // success starts as true so that the routes taking it by ref begin from a passing
                // state. printIndividualViaClarity sets it on every view, so after that route it
                // holds the result of the last submit.
                success = true;
                IList<string> manuallyPrintedIndividualFiles = null;
                bool skipSingleOutputFileCheck = false;

                //need to determine if Printing to File or Printing to Printer. ClarityPDF strategy prints to file.
                if (PrinterName.ToLower() == "claritypdf")
                {
                    // The watcher only logs created files. ToLower makes the printer-name
                    // comparison match any casing.
                    watchForCreatedFileByClarityPDF();
                }
                
                if (_supportsProgress)
                {
                    _progressStatus.SetProgressConstant(5, $"Printing {viewsToPrint.Count} views");
                }
                // _printSingle selects one combined file. _printAndCombine then chooses per-view
                // printing to the temp folder followed by a merge; otherwise the whole set is
                // submitted at once.
                if (_printSingle)
                {
                    if (_printAndCombine)
                    {
                        // The logging handlers are attached only while the combine route runs.
                        _app.ViewPrinting += _app_ViewPrintingGenericLogging;
                        _app.ViewPrinted += _app_ViewPrintedGenericLogging;

                        success = printAndCombineClarity(t, tempDir, viewsToPrint);

                        _app.ViewPrinting -= _app_ViewPrintingGenericLogging;
                        _app.ViewPrinted -= _app_ViewPrintedGenericLogging;
                    }
                    else
                    {
                        // The whole-set route throws an ApplicationException when not printing to
                        // a file; execute's handlers record that as a Revit error.
                        success = printInASingleFellSwoop(t, tempDir, viewsToPrint);
                    }
                    if (success)
                    {
                        // A route can report success without any file on disk, so success is
                        // recomputed from whether _outputFile exists, and this gates the XML and
                        // zip steps.
                        success = File.Exists(_outputFile);
                    }
                    if (success)
                    {
                        if (_makeXMLs)
                        {
                            if (_supportsProgress) _progressStatus.SetProgressMessage("Making XML metadata file for view/sheet(s)");

                            log("Making XML metadata file for view/sheet(s)");
                            // The XML sits beside the PDF with the same name and an .xml extension
                            // (Plans.pdf gives Plans.xml), and one XML covers all the printed
                            // views.
                            metaDataFile = Path.ChangeExtension(_outputFile, "xml");
                            AssociateXml.CreateViewSheetXML(viewsToPrint, _doc, metaDataFile, "", "");
                        }
                        if (_zipOptions != null)
                        {
                            // The zip name comes from the option's template, resolved against the
                            // document, and the zip is written next to the PDF, whose folder may
                            // differ from _targetFolder.
                            string zipfile = RevitUtils.ParseFileName(_zipOptions.ZipFilename, _doc, _originalTitle, true, t);
                            string zipPath = Path.Combine(Path.GetDirectoryName(_outputFile), zipfile);
                            log("Creating Zip file: " + zipfile, true);
                            if (_supportsProgress) _progressStatus.SetProgressMessage("Creating Zip file: " + zipfile);
                            // An older zip with the same path is removed first; the flag passed is
                            // true whenever pdfDriver.WindowsUserSid is non-empty.
                            FileSystemHelper.DeleteFileImpersonating(zipPath,
                                                        "pre-existing zip file",
                                                        t.AddToLog, !string.IsNullOrEmpty(pdfDriver.WindowsUserSid));
                            var filenamesForZipping = new List<string> { _outputFile };
                            // The XML is zipped only if it was actually written.
                            if (!string.IsNullOrEmpty(metaDataFile))
                            {
                                if (File.Exists(metaDataFile))
                                {
                                    filenamesForZipping.Add(metaDataFile);
                                }
                            }
                            ProjectZipper.ZipFiles(filenamesForZipping, zipPath, "PDF of " + t.Target + " from Clarity at " + DateTime.Now.ToString("G"));

                            // After a short pause the PDF is deleted and _outputFile is switched
                            // to the zip path, so the later output listing and anything that reads
                            // _outputFile see the zip.
                            System.Threading.Thread.Sleep(100);
                            FileSystemHelper.DeleteFileImpersonating(_outputFile,
                                                        "Existing Output File",
                                                        t.AddToLog, !string.IsNullOrEmpty(pdfDriver.WindowsUserSid));
                            _outputFile = zipPath;
                        }
                    }

                    try
                    {
                        // A failure to remove the temp folder is only logged and never fails the
                        // task.
                        Directory.Delete(tempDir, true);
                    }
                    catch (Exception ex1)
                    {
                        log("Exception while deleting the temp directory: " + tempDir + " : " + ex1.GetType().Name + ": " + ex1.Message);
                    }
                }
                else
                {
                    // origHmm records how many paths a per-view route returned before
                    // validateFilesExist removes missing ones from that same list; the comparison
                    // further down reports the shortfall.
                    int origHmm = 0;
                    log("Printing individual files");

                    if (_printMultiViaRevit)
                    {
                        // The ViewPrinting handler names each view's file, so it must be attached
                        // before the single Revit submit. It is detached in finally even if
                        // printing throws.
                        _app.ViewPrinting += _app_ViewPrinting;
                        _app.ViewPrinted += _app_ViewPrinted;
                        try
                        {

                        manuallyPrintedIndividualFiles = printIndividualViaRevit(t, ref success, viewsToPrint, tempDir, _app);
                        
                        origHmm = manuallyPrintedIndividualFiles.Count;
                        if (PrintToFile)
                        {
                            // The wait budget scales with the list: 12 files at 5 s per sheet
                            // gives 60 s. On a UNC target only the last 10 entries are polled.
                            validateFilesExist(t, _targetFolder, manuallyPrintedIndividualFiles, 10, _waitTimePerSheet * manuallyPrintedIndividualFiles.Count);
                        }

                        }
                        finally
                        {
                        _app.ViewPrinting -= _app_ViewPrinting;
                        _app.ViewPrinted -= _app_ViewPrinted;
                        }
                    }
                    else
                    {
                        // Wraps the per-view route in a watcher on the output file's folder for
                        // *.pdf, which lasts until the end of the using block.
                        using (var owf = new OutputTypeFileWatcher(FileSystemHelper.PathGetDirectoryNameLongPath(_outputFile), logToJournal, "*.pdf"))
                        {
                            //If we subscribe to this event, we can then consume the output results, just before they are submitted:
                            _app.ViewPrinting += _app_ViewPrintingGenericLogging;
                            _app.ViewPrinted += _app_ViewPrintedGenericLogging;
                            // printIndividualViaClarity throws an ApplicationException when not
                            // printing to a file; execute's handlers record that as a Revit error.
                            manuallyPrintedIndividualFiles = printIndividualViaClarity(t, ref success, viewsToPrint);
                            
                            origHmm = manuallyPrintedIndividualFiles.Count;
                            validateFilesExist(t, _targetFolder, manuallyPrintedIndividualFiles, 10, _waitTimePerSheet * manuallyPrintedIndividualFiles.Count);
                            // Two views can resolve to the same file name. The list is reduced to
                            // distinct paths and an explanation is written to the error message
                            // without changing success; for example, 10 entries with 2 repeats
                            // leave 8 and report 2/10.
                            var highRes = manuallyPrintedIndividualFiles.Distinct().ToList();
                            if (highRes.Count < manuallyPrintedIndividualFiles.Count)
                            {
                                t.ErrorMessage = $"Found {manuallyPrintedIndividualFiles.Count - highRes.Count}/{manuallyPrintedIndividualFiles.Count} duplicates in the original file list."
                                                + "  Check the task PDF FileName settings to verify it will not produce the same file with different sheets."
                                                + "  Clarity will skip the duplicate values as output.";
                                manuallyPrintedIndividualFiles = highRes;
                            }
                            _app.ViewPrinting -= _app_ViewPrintingGenericLogging;
                            _app.ViewPrinted -= _app_ViewPrintedGenericLogging;
                        }
                    }
                    _printSettingsMgr.OutputAllSizes();

                    // Without a zip, the per-view list itself becomes the authority for the output
                    // files, matched by name against the task's list further down.
                    if (!ProducesAZip())
                    {
                        skipSingleOutputFileCheck = true;
                    }

                    // Zipping needs at least one file. Each listed PDF, and XML if present, is
                    // deleted after zipping, so of this run's files only the zip stays in the
                    // target folder.
                    if (ProducesAZip() && manuallyPrintedIndividualFiles.Count > 0)
                    {
                        string zipfile = RevitUtils.ParseFileName(_zipOptions.ZipFilename, _doc, _originalTitle, true, t);
                        log("Creating zip file: " + zipfile, true);
                        if (_supportsProgress) _progressStatus.SetProgressMessage("Creating zip file: " + zipfile);
                        string zipPath = Path.Combine(_targetFolder, zipfile);
                        FileSystemHelper.DeleteFileImpersonating(zipPath, "pre-existing zip file",
                                                               t.AddToLog, !string.IsNullOrEmpty(pdfDriver.WindowsUserSid));
                        
                        ProjectZipper.ZipFiles(manuallyPrintedIndividualFiles, zipPath, "PDF of " + t.Target + " from Clarity at " + DateTime.Now.ToString("G"));


                        System.Threading.Thread.Sleep(100);
                        
                        foreach (string input in manuallyPrintedIndividualFiles)
                        {
                            FileSystemHelper.DeleteFileImpersonating(input, "Created PDF", t.AddToLog, !string.IsNullOrEmpty(pdfDriver.WindowsUserSid));
                        }
                    }
                    // Only file output is judged here. An empty list means failure, while fewer
                    // files than origHmm only logs a partial count such as 8/10 and keeps success.
                    if (PrintToFile)
                    {
                        if (manuallyPrintedIndividualFiles.Count == 0)
                        {
                            log("No output files printed!", true);
                            success = false;
                        }
                        else if (manuallyPrintedIndividualFiles.Count < origHmm)
                        {
                            log(string.Format("{0}/{1} PDF files were printed successfully", manuallyPrintedIndividualFiles.Count, origHmm), true);
                        }
                    }
                }
                log("Print Success: " + success);
                // Output files are reported only after a success and only when printing to a file.
                if (success && PrintToFile)
                {
                    if (skipSingleOutputFileCheck)
                    {                     
                        // Per-view without a zip: entries in t.OutputFiles that are not in the
                        // produced list, compared by name only, are dropped under the
                        // RemoveMissing rule.
                        int removalCount = t.OutputFiles.RemoveMatchingOnNameOnly(manuallyPrintedIndividualFiles, OutputFiles.RemoveNameLogic.RemoveMissing);
                        if (removalCount > 0) { log($"Removed {removalCount} output filename(s) from collation list that weren't actually generated!"); }
                        log("Passing back " + t.OutputFiles.Count + " output files.", true);
                    }
                    else
                    {
                        // For a single file or a zip, the outputs become whatever
                        // FileHelper.RetrieveFilesSince reports in the target folder since this
                        // execute started, and that replaces the task's list outright.
                        t.OutputFiles = FileHelper.RetrieveFilesSince(_targetFolder, startingTime);
                        log("Found " + t.OutputFiles.Count + " new files in the target folder : " + _targetFolder);
                    }
                }
            }
            catch (ClarityException e)
            {
                // Task-specific exceptions carry their own error code and type, which are copied
                // onto the task.
                t.ErrorMessage = e.Message;
                t.Status = TaskProxy.TaskStatusEnum.Error;
                t.ErrorNumber = (int)e.ClarityErrorCode;
                t.ErrorType = e.ErrorType;
                success = false;
            }
            catch (System.ApplicationException ex)
            {
                // Covers System.ApplicationException, including the not-printing-to-file errors
                // thrown by the print helpers. It is recorded as a Revit error, and the message
                // sent back has no stack trace.
                if (_doc != null)
                    _doc.Application.WriteJournalComment("Exception! " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace);
                t.ErrorMessage = ex.Message;
                t.ErrorType = TaskProxy.TargetErrorType.Revit;
                t.Status = TaskProxy.TaskStatusEnum.Error;
                
                success = false;
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException ex1)
            {
                // For Revit API exceptions, the native function, file and line go to the journal
                // when present, and the stack trace is appended to the message sent back.
                t.ErrorType = TaskProxy.TargetErrorType.Revit;
                if (_doc != null)
                {
                    _doc.Application.WriteJournalComment("Exception! " + ex1.GetType().Name + ": " + ex1.Message, true);
                    if (ex1.FunctionId != null)
                    {
                        _doc.Application.WriteJournalComment("Exception Detail: Func: " + ex1.FunctionId.Function + " File: " + ex1.FunctionId.File + " Line: " + ex1.FunctionId.Line, false);
                    }
                }
                log(ex1.StackTrace);
                t.ErrorMessage = ex1.Message + "Trace: " + ex1.StackTrace;
                t.ErrorType = TaskProxy.TargetErrorType.Revit;
                t.Status = TaskProxy.TaskStatusEnum.Error;
                success = false;
            }
            catch (Exception ex2)
            {
                // Anything else is recorded as a System error. This clause must stay last, since
                // it would otherwise catch the more specific exceptions first.
                t.ErrorType = TaskProxy.TargetErrorType.System;
                if (_doc != null)
                    _doc.Application.WriteJournalComment("Exception! " + ex2.GetType().Name + ": " + ex2.Message, true);
                log(ex2.StackTrace);
                t.ErrorMessage = ex2.Message + "Trace: " + ex2.StackTrace;
                t.ErrorType = TaskProxy.TargetErrorType.System;
                t.Status = TaskProxy.TaskStatusEnum.Error;
                success = false;
            }
            finally
            {
                log("Cleaning up registry");
                // Runs on every exit, including the early returns for bad links and for no views,
                // so the driver's print setup is always cleaned up.
                pdfDriver.PrintCleanup();

                //07/26/2023- Since we've just created the "mini"-subtasks, if the results of this task had multiple chunks, we should...
                //In case of something failing, at least the user would be able to see the attempted subtasks
                if (std != null && std.LaunchedOtherTasks)
                {
                    // Subtask statuses are logged only when the divider actually launched other
                    // tasks.
                    std.LogAllSubTasksCurrentStatuses();
                }

                //remove newly created event listener
                if (_outputWatcherClarityPDF != null)
                {
                    // The handler is detached only if events were enabled, which is the last step
                    // of watchForCreatedFileByClarityPDF.
                    if (_outputWatcherClarityPDF.EnableRaisingEvents)
                    {
                        _outputWatcherClarityPDF.Created -= _outputWatcher_CreatedViaClarityPDF;
                    }
                }
                if (trans != null && trans.HasStarted())
                {
                    // Rolling back discards the temporary sheet sets and view-set edits made while
                    // printing. HasStarted skips a transaction whose Start never ran or failed.
                    trans.RollBack();
                }
            }
            // Set only when control leaves the try normally or through a catch; the early returns
            // inside the try skip these lines. The activity URL is stored as a template with brace
            // placeholders.
            t.CreateActivity = success;
            t.ActivityMessage = "Created a PDF for File: " + _originalTitle;
            t.ActivityURL = "{Base}/RevitFile/PDF/{Project}/{ModelPath}";
            return success;
        }

        /// <summary>
        /// Zip mode is defined only by whether zip options are present.
        /// </summary>
        private bool ProducesAZip()
        {
            return _zipOptions != null;
        }

        /// <summary>
        /// In the case when we print 1/file,(should probably be the default)
        /// Check that all files have non-zero size before calling them "valid" for zipping
        /// </summary>
        private long validateNonZeroFileSize(IList<string> filenames, double maxWait = 15)
        {
            // Polls every 2 s until each file that exists has a non-zero length, or until maxWait
            // seconds pass. Files not yet on disk are ignored, so they count as passing.
            DateTime giveUpTime = DateTime.Now.AddSeconds(maxWait);
            bool allNonZero = false;
            // The total is added up on every pass and not reset, so it grows with each pass: files
            // of 100 and 0 bytes, then 100 and 50 bytes, return 100 + 150 = 250.
            long cumulativeSize = 0;
            while (!allNonZero && DateTime.Now < giveUpTime)
            {
                int zeroSizeCount = 0;
                allNonZero = true; //well, let's test it...
                log("Checking to make sure that no zero-size PDFs exist.", false);
                foreach (var file in filenames)
                {
                    FileInfo fi = new FileInfo(file);
                    if (fi.Exists)
                    {
                        cumulativeSize += fi.Length;
                        if (fi.Length == 0)
                        {
                            allNonZero = false;
                            log("File: " + file + " still has zero size. Waiting.");
                            zeroSizeCount++;
                        }
                    }
                }
                if (zeroSizeCount > 0)
                {
                    log($"{zeroSizeCount} file(s) have a zero-size. May still be writing. We will wait until {giveUpTime}", false);
                    // Sleeps only when some file is still empty, so a check that passes returns at
                    // once.
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(2000));
                }
                if (zeroSizeCount == 0)
                {
                    log($"All files have non-zero sizes.", false);
                }
            }

            // Only a log warning; callers get no failure flag and receive just the size total.
            if (!allNonZero)
            {
                log("Some of the printed files still have zero filesize. Consider increasing the Max Wait Time Per Sheet?", true);
            }
            return cumulativeSize;
        }

        private void validateFilesExist(
                                TaskProxy t, string outFolder, IList<string> filenames,
                                int numTest = 10, double maxWait = 15)
        {
            // On a UNC path only the last numTest entries are polled, in their original order:
            // Reverse, Take, Reverse on 25 names keeps names 16 to 25. This is Enumerable.Reverse,
            // so the caller's list is not reordered.
            IList<string> filesToCheck = null;
            if (outFolder.StartsWith("\\\\"))
            {
                log("Because we are writing to a UNC path, we will only check a maximum of " + numTest);
                var listNotReversed = filenames
                                        .Reverse()
                                        .Take(numTest)
                                        .Reverse()
                                        .ToList();
                filesToCheck = listNotReversed;
                log($"Validating that a subset of {filesToCheck.Count} out of {filenames.Count} files have been written...", false);
            }
            else
            {
                log($"Validating that all of the {filenames.Count} files have been written...", false);
                filesToCheck = filenames;
            }


            // Polls until every checked file exists or the deadline passes; the deadline can move
            // out while progress is being made.
            bool allExist = false;
            int missingCount = 0;
            int missingCountPreviousRun = 0;
            DateTime shouldAbortTime = DateTime.Now.AddSeconds(maxWait);
            while (!allExist && DateTime.Now < shouldAbortTime)
            {
                log($"Validating the last {filesToCheck.Count} files.", false);
                missingCount = 0;
                foreach (var file in filesToCheck)
                {
                    if (!File.Exists(file))
                    {
                        missingCount++;
                        log("  => File not yet present: " + file, false);
                    }
                }
                if (missingCount == 0)
                {
                    allExist = true;
                }
                if (!allExist)
                {
                    // If fewer files are missing than on the last pass, the deadline moves out by
                    // a quarter of maxWait. The first pass never extends it, because the previous
                    // count starts at 0.
                    if (missingCount < missingCountPreviousRun)
                    {
                        var delta = missingCountPreviousRun - missingCount;
                        var additionalTimeToWait = maxWait / 4;
                        log($"Getting closer (have {delta} more than last time), so we'll push the timeout back by {additionalTimeToWait} secs");
                        shouldAbortTime = shouldAbortTime.AddSeconds(additionalTimeToWait);
                    }
                    missingCountPreviousRun = missingCount;
                    // The sleep is min(5, maxWait / 4) seconds: with maxWait 40, each sleep is 5 s
                    // and each improvement adds 10 s to the deadline.
                    double nextWaitSecs = Math.Min(5, maxWait / 4);
                    log($"Sleeping for {nextWaitSecs} second(s) before looking again");
                    System.Threading.Thread.Sleep((int)(nextWaitSecs * 1000));
                }
            }
            // On timeout the whole list, not only the polled subset, is scanned from the end so
            // that RemoveAt keeps the earlier indexes valid. Missing names are removed from the
            // caller's list, which is how execute's origHmm comparison and zipping see only
            // existing files.
            if (!allExist)
            {
                int existCount = 0;
                missingCount = 0;
                string missingFileInfo = "    " + $"Missing Files: ";
                for (int i = filenames.Count - 1; i >= 0; i--)
                {
                    if (!File.Exists(filenames[i]))
                    {
                        missingFileInfo += $"{Environment.NewLine}    {++missingCount}:  {filenames[i]}";
                        filenames.RemoveAt(i);
                    }
                    else
                    {
                        existCount++;
                    }
                }
                log($"==> After waiting {maxWait} seconds, there were {missingCount} files that had not appeared?", true);
                log(missingFileInfo, false);
                // The error message depends on whether any file exists at all; success is left to
                // the caller.
                if (existCount > 0)
                {
                    t.ErrorMessage = "Some PDF files not being created? See Log.";
                }
                else
                {
                    t.ErrorMessage = "No PDF Files were actually created! See Log.";
                }
            }
        }

        /// <summary>
        /// This basically is how the view name is
        /// Actually built in the PDF Driver
        /// </summary>
        private string getStandardRevitFilename(string baseName, AD.View v)
        {

            // For sheets this builds base - view type - sheet number - view name, and for other
            // views base - view type - view name. For example, base Tower, type name Sheet, sheet
            // A1.01 and view name Level 1 give Tower - Sheet - A1.01 - Level 1 before the
            // replacements below.
            string filename = baseName + " - " + RevitUtils.getViewTypeName(v, log);
            if (v.ViewType == ViewType.DrawingSheet)
            {
                ViewSheet vs = v as ViewSheet;
                filename += " - " + vs.SheetNumber + " - " + ViewNameHelper.ViewName(vs, _doc);
            }
            else
            {
                filename += " - " + ViewNameHelper.ViewName(v, _doc);
            }
            // Every dot and forward slash becomes a dash, including those in the base name, so the
            // example above becomes Tower - Sheet - A1-01 - Level 1; other characters are kept.
            filename = filename.Replace('.', '-');
            filename = filename.Replace('/', '-');
            return filename;
        }

        private List<string> printIndividualViaClarity(TaskProxy t, ref bool success, IList<View> viewsToPrint)
        {
            // Per-view printing by this class writes to files only, and throws otherwise.
            if (!PrintToFile)
            {
                throw new System.ApplicationException("Print Multiple via Clarity collation must print to a file not a printer!");
            }

            ViewSet views = new ViewSet();
            foreach (View v in viewsToPrint)
            {
                views.Insert(v);
            }
            // waitTime is in milliseconds, so 2.5 s per sheet gives 2500.
            int waitTime = Convert.ToInt32(_waitTimePerSheet * 1000);
            ViewSheetSetting virtualSheet = _printManager.ViewSheetSetting;
            int counter = 0;
            List<string> manuallyPrintedIndividualFiles = new List<string>();
            // Each view is printed alone: a one-view set is written into the current sheet set and
            // saved before the submit. An in-session set is saved under a new Temp plus ticks
            // name, save failures are ignored, and the transaction rollback discards these sets
            // later.
            foreach (View v in views)
            {
                counter++;
                log(counter + ": Printing View :" + v.Name);
                if (_supportsProgress)
                {
                    _progressStatus.OnProgress($"Printing View ({counter}/{viewsToPrint.Count}): {v.Name}");
                }

                ViewSet vs = new ViewSet();
                vs.Insert(v);
                virtualSheet.CurrentViewSheetSet.Views = vs;
                
                try
                {
                    if (virtualSheet.CurrentViewSheetSet is InSessionViewSheetSet)
                    {
                        virtualSheet.SaveAs("Temp" + DateTime.Now.Ticks);
                    }
                    else
                    {
                        virtualSheet.Save();
                    }
                }
                catch
                {
                }
                // The output path for this view comes from setPrintFile; the length check below
                // only warns.
                string fullFile = setPrintFile(t, v);

                string baseFilename = Path.GetFileName(fullFile);
                t.AddToLog(String.Format("Printing View ({0}/{1}): {2}: {3}", counter, views.Size, RevitUtils.GetViewDescription(v, _doc), baseFilename), true);

                //Probably should check in Setup Print File instead of here?
                //127 practically, but apparently 215 on AutoCAD
                if (fullFile.Length > 256)
                {
                    log("WARNING: Full filename is more than 256 characters - may exceed maximum path length. Consider changing PDF filename or the underlying data", true);
                }

                // success is overwritten for each view. A view whose submit fails is logged and
                // left out of the returned list.
                success = printManagerSubmit(fullFile, v, null, false);
                if (!success)
                {

                    log("Note: Print did not return success from Revit submit for : " + _printManager.PrintToFileName, true);
                }
                PostSubmit(fullFile, v);

                //It seems like this is the best place to rename the files, just in time, after the printManager flushes the file to disk
                //If the file isn't there YET, we will skip the logic PostSubmit since there is no way to do anything with it
                //We may be able to do something more sophisticated like  FileWatcher in C# to monitor the directory
                // => But at a certain point we have to move on to the next task...
                log("Post Submit Printed View: " + v.Name + " to " + fullFile, false);
                if (success)
                {
                    // After a reported success this polls every 2 s for up to waitTime ms. The
                    // path is added to the list even if the file never appeared, which leaves the
                    // final judgement to validateFilesExist in execute.
                    AsyncWaiter.Wait(waitTime, () => File.Exists(fullFile),
                                                log, "files to appear on disk", 2000);
                    if (!File.Exists(fullFile))
                    {
                        log($"WARNING: Waited 'Max wait time per sheet ({_waitTimePerSheet})' for view #{counter}/{views.Size}:{RevitUtils.GetViewDescription(v, _doc)} to create file : {baseFilename} on disk but never saw it. Verify that all sheets after this one are valid.  Proceeding with PDF print.", true);
                        if (_supportsProgress) _progressStatus.OnProgress("Failure printing view: " + v.Name);
                    }
                    if (_supportsProgress)
                    {
                        _progressStatus.OnProgress("Printed View: " + v.Name);
                    }

                    manuallyPrintedIndividualFiles.Add(fullFile);

                    // A created XML joins the same list, so it is checked, zipped and reported
                    // together with the PDFs, and it counts toward origHmm.
                    if (_makeXMLs)
                    {
                        log("Making XML metadata file for view/sheet");
                        string metaDataFile = Path.ChangeExtension(fullFile, "xml");
                        AssociateXml.CreateViewSheetXML(new View[] { v }, _doc, metaDataFile, "", "");
                        if (File.Exists(metaDataFile))
                        {
                            manuallyPrintedIndividualFiles.Add(metaDataFile);
                        }
                    }
                }
            }
            return manuallyPrintedIndividualFiles;
        }

        private List<string> printIndividualViaRevit(TaskProxy t,
                                        ref bool success,
                                        IList<View> viewsToPrint,
                                        string tempDir,
                                        Autodesk.Revit.ApplicationServices.Application _app)
        {
            // Files found in the target folder that FileHelper.RetrieveFilesSince reports as newer
            // than this moment become the returned list.
            DateTime before = DateTime.Now;
            ViewSet set = new ViewSet();
            foreach (View v in viewsToPrint)
            {
                set.Insert(v);
            }
            int waitTime = Convert.ToInt32(_waitTimePerSheet * 1000);
            // A fixed 20000 ms cap on waiting for the files, regardless of the per-sheet wait
            // time.
            int hardMaxWait = Convert.ToInt32(TimeSpan.FromSeconds(20).TotalMilliseconds);
            // With a named set, that set replaces the list built above, so set.Size then counts
            // the named set's views.
            if (_viewSetFinder.UsesNamedSet)
            {
                set = _viewSetFinder.NamedSet;
            }

            //This object is really in charge of how the collation gets processed
            ViewSheetSetting virtualSheet = _printManager.ViewSheetSetting;

            // CurrentViewSheetSet is now read-only, so use ViewSheetSetting.CurrentViewSheetSet
            List<string> printedFilesSucccesfully = new List<string>();
            t.AddToLog("Printing all " + set.Size + " view(s) via Revit...", true);
            if (_viewSetFinder.UsesNamedSet)
            {
                virtualSheet.CurrentViewSheetSet = _viewSetFinder.NamedSheetSet;
            }
            else
            {
                //I don't know why this is failing, namedSheetSet was a valid name
                virtualSheet.CurrentViewSheetSet.Views = set;
            }

            //Apparently before we process, it must be "Saved" properly
            try
            {
                // Save failures only log; the submission goes ahead with whatever set is current.
                bool b = false;
                if (virtualSheet.CurrentViewSheetSet is InSessionViewSheetSet)
                {
                    b = virtualSheet.SaveAs("Temp" + DateTime.Now.Ticks);
                }
                else
                {
                    b = virtualSheet.Save();
                }
                log("Temporary Sheet Set Save: " + b);
            }
            catch (Exception ex)
            {
                log("Possible Issue: Unable to save sheet set temporarily... " + ex.GetType().Name + ": " + ex.Message, false);
            }

            // One submit covers the whole set. The per-view file names are set by
            // _app_ViewPrinting, which execute attached before calling this method.
            success = printManagerSubmit(_outputFile, viewsToPrint.FirstOrDefault(), tempDir, true);
            PostSubmit(_outputFile, (View)null);
            log("Revit print success: " + success);
            if (success)
            {
                //If we are still in an early version of Clarity and we need to produce 1 file per page, this is where we need to
                //wait until pdfDriver completes writing the

                //Printing to file is couling to be false to produce an AUTOCAD view => which would always be directed to an
                //ongoing temporary directory
                if (PrintToFile)
                {
                    // Polls every 2 s, for up to 20 s, until the number of new files equals the
                    // set size. Whatever is found then is returned even if short, for example 8
                    // paths out of 10.
                    AsyncWaiter.Wait(hardMaxWait, () => FileHelper.RetrieveFilesSince(_targetFolder, before).Count == set.Size,
                                                log, "files to appear on disk", 2000);
                    printedFilesSucccesfully = FileHelper.RetrieveFilesSince(_targetFolder, before);
                    log("Found " + printedFilesSucccesfully.Count + " new files in the target folder : " + _targetFolder);
                }
                else
                {
                    log("Printed " + set.Size + " files to the printer");
                }
                // XML creation is not done in this route; it is only logged.
                if (_makeXMLs)
                {
                    log("XML metadata file creation for view/sheet is not supported for Revit Collation with Multiple output files.", true);
                }
            }
            return printedFilesSucccesfully;
        }

        private bool printAndCombineClarity(TaskProxy t, string tempDir, IList<View> viewsToPrint)
        {
            if (!PrintToFile)
            {
                throw new System.ApplicationException("Print Multiple via Revit collation must print to a file not a printer!");
            }

            bool success = true;

            int counter = 0;

            ViewSheetSetting virtualSheet = _printManager.ViewSheetSetting;
            // The Current range is used so that each submit concerns only the single view passed
            // to it.
            _printManager.PrintRange = PrintRange.Current;
            int printIndex = 0;
            int waitTime = Convert.ToInt32(_waitTimePerSheet * 1000);

            int printedFilesSucccesfully = 0;
            List<string> relevantIndividualFiles = new List<string>();
            foreach (View v in viewsToPrint)
            {
                log("Printing View: " + v.Name);
                if (v is ViewSheet)
                {
                    ViewSheet vs = v as ViewSheet;
                    t.AddToLog($"Printing view ({printIndex + 1}/{viewsToPrint.Count}): {vs.SheetNumber}: {v.Name}", true);
                    if (_supportsProgress)
                    {
                        _progressStatus.OnProgress($"Printing View ({printIndex + 1}/{viewsToPrint.Count}): {vs.SheetNumber}: {v.Name}");
                    }
                }
                else
                {
                    t.AddToLog($"Printing View ({printIndex + 1}/{viewsToPrint.Count}): {v.Name}", true);
                    if (_supportsProgress)
                    {
                        _progressStatus.OnProgress($"Printing View ({printIndex + 1}/{viewsToPrint.Count}): {v.Name}");
                    }
                }

                // Temp files are named by list index (0.pdf, 1.pdf, and so on), and the driver is
                // pointed at each one before its submit.
                string filename = printIndex.ToString() + ".pdf";
                string fullFileName = Path.Combine(tempDir, filename);
                pdfDriver.PrintSetup(fullFileName, tempDir);
                bool singleSuccess = printManagerSubmit(fullFileName, v, null, false);

                log("Print Success: View: " + v.Name + " success: " + singleSuccess);
                // A fixed 1 s pause comes before polling for the file every 2 s for up to waitTime
                // ms. A file that never appears is only logged.
                System.Threading.Thread.Sleep(1000);
                AsyncWaiter.Wait(waitTime, () => File.Exists(fullFileName),
                                           log, "files to appear on disk", 2000);
                if (!File.Exists(fullFileName))
                {
                    log($"File on disk was never found for view {(counter)} - {v.Name} after maximum wait time ({waitTime}). Continuing to process the next view!");
                }
                // The tally follows the submit result, not whether the file exists.
                if (singleSuccess)
                {
                    if (_supportsProgress)
                    {
                        _progressStatus.OnProgress("Printed View: " + v.Name);
                    }
                    relevantIndividualFiles.Add(fullFileName);
                    printedFilesSucccesfully++;
                }
                else
                {
                    if (_supportsProgress)
                    {
                        _progressStatus.OnProgress("Failure printing view: " + v.Name);
                    }
                }
                printIndex++;
            }
            PostSubmit(tempDir, viewsToPrint);
            // success is never set to false in this method; a shortfall only sets an error message
            // such as 4/5.
            if (printedFilesSucccesfully < viewsToPrint.Count)
            {
                t.ErrorMessage = String.Format($"{printedFilesSucccesfully}/{viewsToPrint.Count} PDF Files were actually created! See Log");
            }
            // Every file is polled unless tempDir is a UNC path, and the budget is the per-sheet
            // wait times the view count: 5 views at 3 s give 15 s.
            validateFilesExist(t, tempDir, relevantIndividualFiles, 10, _waitTimePerSheet * viewsToPrint.Count);

            // Sizes are checked twice with 2 s between. A different total triggers another 2 s
            // wait before merging; since each total adds every pass, a call that needed extra
            // passes also gives a different total.
            var startingSize = validateNonZeroFileSize(relevantIndividualFiles, _waitTimePerSheet * viewsToPrint.Count);
            t.TaskLogger.Log("Wait extra");
            System.Threading.Thread.Sleep(2000);
            if (validateNonZeroFileSize(relevantIndividualFiles, _waitTimePerSheet * viewsToPrint.Count) != startingSize)
            {
                t.TaskLogger.Log("File Sizes are still changing. Wait extra.");
                System.Threading.Thread.Sleep(2000);
            }



            if (_supportsProgress)
            {
                _progressStatus.SetProgressConstant(85, "Consolidating views");
            }
            string combinationFile;

            t.AddToLog("Consolidating PDF Files in " + tempDir, true);

            combinationFile = "";
            try
            {
                // The merge gets one retry after 2 s; a second failure propagates to execute's
                // handlers.
                combinationFile = PDFCombineRevitProjectOutput.CombineViewPDFs(viewsToPrint, tempDir, t.TaskLogger);
            }
            catch
            {
                t.TaskLogger.Log("Consolidating, not ready. Wait a bit.");
                System.Threading.Thread.Sleep(2000);
                combinationFile = PDFCombineRevitProjectOutput.CombineViewPDFs(viewsToPrint, tempDir, t.TaskLogger);
            }
            // File.Move throws when the destination exists, so the old output is deleted before
            // the merged file takes its place.
            FileSystemHelper.DeleteFileImpersonating(_outputFile, "existing output file",
                                       t.AddToLog, !string.IsNullOrEmpty(pdfDriver.WindowsUserSid));
            System.IO.File.Move(combinationFile, _outputFile);
            if (_supportsProgress)
            {
                _progressStatus.SetProgressConstant(90, "Consolidated views");
            }
            _printSettingsMgr.OutputAllSizes();
            return success;
        }

        /// <summary>
        /// This is the classic way of printing to Revit versus printing to PDF
        /// Depending upon whether you are producing a "unified sheet list" or "separate sheet lists"
        /// you may need to revisit the logic.  Should be fine for now given the nature of _printSingle == true(combine now)
        /// 
        /// At this stage, we need to process a project which has mixed sheets and non-sheets - which
        /// is trickier.  Views not "on sheets" need to be ignored
        /// 
        /// The printing API is ridiculous. It doesn't allow you at all to remove views from the set that
        /// the plugin wants to print.  If you have one view that isn't printable (as in the ever-so simple legend),
        /// there's nothing you can do about it : no messages, no exceptions, you just fail
        /// </summary>
        private bool printInASingleFellSwoop(TaskProxy t, string tempDir, IList<View> viewsToPrint)
        {
            // Submitting the whole set writes to a file only, and throws otherwise.
            if (!PrintToFile)
            {
                throw new System.ApplicationException("Print Multiple via Revit collation must print to a file not a printer!");
            }

            //This is where the naming preferences take place:
            log("Uses Named SheetSet: " + _viewSetFinder.UsesNamedSet);
            bool success = true;

            // The using block disposes this ViewSheetSetting object when the block ends.
            using (var virtualSheet = _printManager.ViewSheetSetting)
            {
                if (_viewSetFinder.UsesNamedSet)
                {
                    virtualSheet.CurrentViewSheetSet = _viewSetFinder.NamedSheetSet;
                }
                else
                {
                    //I don't know why this is failing, namedSheetSet was a valid name
                    virtualSheet.CurrentViewSheetSet = virtualSheet.InSession;
                    ViewSet set = new ViewSet();

                    // Only views with CanBePrinted go into the set, so set.Size can be smaller
                    // than viewsToPrint.Count.
                    foreach (View v in viewsToPrint)
                    {
                        if (v.CanBePrinted)
                        {
                            set.Insert(v);
                        }
                    }
                    log("Attempting to set in-session views to list of: " + set.Size);
                    // A failure to update the in-session set is logged, and the steps below still
                    // run.
                    try
                    {
                        //This is the theory that fails, because it apparently is another eternal meaningless property

                        virtualSheet.InSession.Views = set;
                    }
                    catch (Autodesk.Revit.Exceptions.ApplicationException ae)
                    {
                        log("Exception attempting to update in-session: " + ae.GetType().Name + ": " + ae.Message);
                        log("Function: " + ae.FunctionId.Function + " Line: " + ae.FunctionId.Line);
                    }

                    //It seems it doesn't like saving the sheet to an actual temp directory:
                    String name = "CPS" + DateTime.Now.Ticks;
                    // The in-session set is saved under a new name, CPS plus ticks. The document
                    // is then regenerated and the set is looked up by that name, so it can be made
                    // current, refilled with the printable views and saved again.
                    var virtualSheetNoted = virtualSheet.SaveAs(name);
                    log("Saved ViewSheetSettings: " + virtualSheetNoted);

                    //We seem to need to save and reload it to make the Revit PDF Driver see it.
                    //this reloading bit didn't work either.
                    // => The other weird thing we saw here is if you `virtualSheet.Save()` AND then all/most views are GONE from the set.
                    //Possibly related to "DontPrint" flags throughout? or used at least onto the set?
                    _doc.Regenerate();

                    log("Retrieving saved sheet set: " + name);
                    var vss = _viewSetFinder.GetSpecificViewSheetSets(name, true);
                    if (vss != null)
                    {
                        log("Found it");
                        virtualSheet.CurrentViewSheetSet = vss;
                        log("Checking it for views " + vss.Views.Size);
                        vss.Views = set;
                        log("re-saving");
                        try
                        {
                            virtualSheet.Save();
                        }
                        catch (Autodesk.Revit.Exceptions.ApplicationException ae)
                        {
                            log("Exception attempting to re-save: " + ae.GetType().Name + ": " + ae.Message);
                            log("Function: " + ae.FunctionId.Function + " Line: " + ae.FunctionId.Line);
                        }
                    }
                    else
                    {
                        // Fallback when the saved set is not found: the in-session set is made
                        // current and given the printable views directly.
                        log("Does in-session have views? In-session has: " + virtualSheet.InSession.Views.Size);

                        _printManager.ViewSheetSetting.CurrentViewSheetSet = virtualSheet.InSession;
                        log("What is the CurrentViewSheetSet? Is it InSession?" +
                                (virtualSheet.CurrentViewSheetSet is InSessionViewSheetSet));
                        log("Current ViewSetViews: " + virtualSheet.CurrentViewSheetSet.Views.Size);
                        //If you try to restrict the CurrentViewSheetSet like this, it doesn't ignore the CurrentViewSheetSet to honor the 3 views at hand
                        //but it also doesn't revert back to ALL data either when you don't have the above logic...I wish that the PDF Driver
                        //Was able to respect the 3 views to process or no views to process
                        virtualSheet.CurrentViewSheetSet.Views = set;
                        log("Current ViewSetViews After: " + virtualSheet.CurrentViewSheetSet.Views.Size);
                    }
                }
                log("Currently printing " + virtualSheet.CurrentViewSheetSet.Views.Size + " views. ", true);

                // Before the submit, any earlier output file is deleted, so the existence checks
                // below can only see a file from this submit.
                log("Printing a single file: " + _printManager.PrintToFileName, false);
                //Possibly this is the item that is causing the name selection to fail - found several
                //helpful posts teling people that this shouldn't do anything unless you're printing to a printer:
                FileSystemHelper.DeleteFileImpersonating(_outputFile,
                                            "Print To File name",
                                            t.AddToLog, !string.IsNullOrEmpty(pdfDriver.WindowsUserSid));
                
                using (var owf = new OutputTypeFileWatcher(FileSystemHelper.PathGetDirectoryNameLongPath(_outputFile), _outputFile, logToJournal, "*.pdf"))
                {
                    // If the file exists right after the submit, the method returns at once with
                    // the submit's result.
                    success = printManagerSubmit(_outputFile, viewsToPrint.FirstOrDefault(), null, true);

                    if (File.Exists(_outputFile))
                    {
                        log("PDF output file: " + Path.GetFileName(_outputFile));
                        return success;
                    }
                }

                _printSettingsMgr.OutputAllSizes();
                // Otherwise it waits one per-sheet interval for each view in the current set,
                // stops early once the file appears, and logs at i = 0, 20, 40 and so on; for
                // example, 30 views at 2 s wait up to 60 s.
                int noSleepMills = Convert.ToInt32(_waitTimePerSheet * 1000);
                log($"Waiting {_waitTimePerSheet} s per sheet for PDF output file {Path.GetFileName(_outputFile)}");
                for (int i = 0; i < virtualSheet.CurrentViewSheetSet.Views.Size; i++)
                {
                    if (File.Exists(_outputFile))
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(noSleepMills);
                    if (i % 20 == 0)
                    {
                        log($"{i}/{virtualSheet.CurrentViewSheetSet.Views.Size} - Still Waiting for output file: {Path.GetFileName(_outputFile)} ");
                    }
                }

                if (File.Exists(_outputFile))
                {
                    log("PDF output file: " + Path.GetFileName(_outputFile));
                    return success;
                }
                // On timeout the error message is set and false is returned, whatever the submit
                // reported.
                t.ErrorMessage = String.Format("PDF output file " + _outputFile + " was not created? See Log.");
                log($"PDF output file {Path.GetFileName(_outputFile)} not found with wait time {_waitTimePerSheet} per sheet.  Increase task wait time value to allow more time for PDF driver processing.", true);

                success = false;
            }
            return success;
        }
    }

}
