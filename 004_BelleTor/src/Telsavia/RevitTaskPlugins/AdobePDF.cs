/*
 * Drives the Adobe PDF printer by rewriting per-user Acrobat Distiller registry values around each
 * print job. The constructor finds the output-folder key and the PrinterJobControl key under
 * HKEY_CURRENT_USER. PrintSetup backs up the current values once, records whether Acrobat or
 * Reader is running, and points the folder and job control entries at the requested folder and
 * file. PrintCleanup restores the folder values and deletes job control entries. PostSubmit kills
 * Acrobat and Reader processes unless the backup found one running. The BackupData field carries
 * state between these calls, so PrintSetup must come before the other two.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Clarity.TaskPlugInUtility;
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins
{
    class AdobePDF : BasePDF, IPDFDriver, IDisposable
    {
        /// <summary>
        /// Snapshot taken by the first PrintSetup call. IsSet keeps later calls from overwriting it
        /// until PrintCleanup clears it, so a run of jobs restores the values that were there
        /// before the first job.
        /// </summary>
        private struct BackupData
        {
            /// <summary>
            /// Typed as Object because it holds whatever getPDFRegistry returned for the key's
            /// unnamed value, and PrintCleanup writes it back unchanged.
            /// </summary>
            public Object OutputFolderIndex;
            public string OutputFolder;
            public string RevitJobControl;
            public string JobControl64;
            /// <summary>
            /// True when any Acrobat or AcroRd32 process existed at backup time; PostSubmit then
            /// leaves all such processes alone.
            /// </summary>
            public bool IsAcrobatRunning;
            public bool IsSet;
        }

        /// <summary>
        /// Path under HKEY_CURRENT_USER, falling back to the unversioned default path when the
        /// search finds no key.
        /// </summary>
        private string RegistrySubKeyPrinterJobControl;

        /// <summary>
        /// Used as a value name under PrinterJobControl: PrintSetup writes the target filename to
        /// it alongside AppPath, and PrintCleanup deletes it.
        /// </summary>
        private const string AppPath64 = @"c:\Windows\splwow64.exe";
        /// <summary>
        /// Written into the key's unnamed value and used as the name of the folder value. The
        /// backup reads "4" literally, so changing this constant alone would back up a different
        /// value from the one that gets overwritten.
        /// </summary>
        private const int OutputFolderIndex = 4;
        BackupData bd;
        string IPDFDriver.Name() { return Name; }
        public double MinWaitTimeInSeconds { get { return PDFDriverFactory.MINIMUM_WAIT_TIME_DEFAULT; } }
        public bool IsToPrinter() { return false; }
        public AdobePDF(IPluginLogger taskLog)
            : base(taskLog)
        {
            // this will throw an error if not set correctly
            RegistrySubKey = this.findRegKeyForDistiller("AdobePDFOutputFolder", "");
            log("Found Adobe distiller key: " + RegistrySubKey);
            if (String.IsNullOrEmpty(RegistrySubKey))
            {
                throw new ApplicationException("AdobePDFOutputFolder could not be found in the registry for the product.  Please set up Adobe Print Settings on this computer.");
            }

            // Unlike the output folder, a missing PrinterJobControl key does not fail
            // construction; the fixed default path is used instead.
            RegistrySubKeyPrinterJobControl = this.findRegKeyForDistiller("PrinterJobControl", @"Software\Adobe\Acrobat Distiller\PrinterJobControl");
            Name = "Adobe PDF";
            bd.IsSet = false;
        }


        // s/b: Software\Adobe\Acrobat Distiller\{some number}\AdobePDFOutputFolder
        /// <summary>
        /// attempts to find the registry key needed for this PDF driver
        /// </summary>
        private string findRegKeyForDistiller(string keyToFind, string defaultString)
        {
            // Searches one level deep and returns the first match in enumeration order, whether
            // direct or versioned. For example, if subkeys 11.0 and 12.0 both contain
            // PrinterJobControl, the one enumerated first wins.
            const string subKeyName = @"Software\Adobe\Acrobat Distiller\";


            // is the key in the root of Acrobat Distiller
            {
                var rootKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKeyName, false);
                if (rootKey != null)
                {
                    string[] versions = rootKey.GetSubKeyNames();
                    foreach (string k in versions)
                    {
                        try
                        {
                            // does the root key contain the value directly?  
                            if (String.Compare(k, keyToFind, true) == 0)
                            {
                                return subKeyName + k;  // something like: Software\Adobe\Acrobat Distiller\AdobePDFOutputFolder
                            }

                            // otherwise, see if one of the versioned keys contains the path
                            foreach (string i in rootKey.OpenSubKey(k, true).GetSubKeyNames())
                            {
                                if (String.Compare(i, keyToFind, true) == 0)
                                {
                                    return subKeyName + k + @"\" + i;  // Software\Adobe\Acrobat Distiller\12.0\PrinterJobControl
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            return defaultString;
        }

        public bool CanSetFolder() { return true; }
        public void PostSubmit(){
            // The flag is also false when PrintSetup never ran, so the processes are killed in
            // that case too.
            if(!bd.IsAcrobatRunning)
            {
                Thread.Sleep(1000); // wait for Acrobat to shutdown prior to closing it just to be sure
                Process[] acrobat = Process.GetProcessesByName("Acrobat");
                // The catch wraps the whole loop, so one failed Kill skips the remaining processes
                // in that list.
                try
                {
                    foreach (Process p in acrobat)
                        p.Kill();
                }
                catch { }
                Process[] acrord32 = Process.GetProcessesByName("AcroRd32");
                try
                {
                    foreach (Process p in acrord32)
                        p.Kill();
                }
                catch { }
            }
        }
        public bool PrintSetup(string filename, string folder)
        {
            log("Registry key for Adobe PDF: " + RegistrySubKey);
            // Only the first call after construction or PrintCleanup takes backups, so folder
            // changes from earlier jobs are never backed up.
            if(!bd.IsSet)
            {
                // store old values
                bd.IsAcrobatRunning = false;
                log("Registry key for Adobe PDF: " + RegistrySubKey);
                bd.OutputFolderIndex = getPDFRegistry("");
                bd.OutputFolder = (String)getPDFRegistry("4");
                bd.RevitJobControl = (String)getPDFRegistry(this.RegistrySubKeyPrinterJobControl, AppPath);
                bd.JobControl64 = (String)getPDFRegistry(this.RegistrySubKeyPrinterJobControl, AppPath64); 
                // check for running instances
                Process[] acrobat = Process.GetProcessesByName("Acrobat");
                Process[] acrord32 = Process.GetProcessesByName("AcroRd32");
                if (acrobat.GetLength(0) > 0 || acrord32.GetLength(0) > 0)
                    bd.IsAcrobatRunning = true;
                bd.IsSet = true;
            }
            log("Setting Registry Key: " + RegistrySubKey + " index: " + bd.OutputFolderIndex + " to folder " + folder);
            // The index and the folder are written as a pair, both keyed by the OutputFolderIndex
            // constant.
            setPDFRegistry("", OutputFolderIndex);
            setPDFRegistry(OutputFolderIndex.ToString(), folder);
            log("Setting Registry Key: " + this.RegistrySubKeyPrinterJobControl + " index: " + AppPath + " to file " + filename);
            // Both job control entries get the same filename.
            setPDFRegistry(this.RegistrySubKeyPrinterJobControl, AppPath, filename);
            setPDFRegistry(this.RegistrySubKeyPrinterJobControl, AppPath64, filename);
            return true;
        }
        public bool PrintCleanup()
        {
            // Cleanup runs anyway. With no backup, the index is written back as its default null,
            // and the empty-folder check below skips the folder restore.
            if (!bd.IsSet)
            {
                log(string.Format("No backups stored for {0} driver registry.", this.Name), true);
            }

            bd.IsSet = false;
            setPDFRegistry("", bd.OutputFolderIndex);
            if(!string.IsNullOrEmpty(bd.OutputFolder))
                setPDFRegistry(OutputFolderIndex.ToString(), bd.OutputFolder);

            // clean out cruft from PrinterJobControl
            {
                // Opened read-only only to list value names; the deletions go through
                // deletePDFRegistryValue.
                var puller = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.RegistrySubKeyPrinterJobControl);
                if (puller != null)
                {
                    foreach (string valueName in puller.GetValueNames())
                    {
                        // There's a couple of patterns we may see here:
                        // Some versions just set the significant parts of the path, such as:   C:\...\ClarityServer\ClarityPlugins\ClarityServer.exe
                        // Some set the path with environment placeholders, such as:  %USERPROFILE%\AppData\Roaming\...\CACHE\myfile.pdf

                        var rx = new System.Text.RegularExpressions.Regex("(clarity|revit)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
                        try
                        {
                            // Matches the words anywhere in the name, ignoring case, so any value
                            // whose name contains "revit" or "clarity" is deleted and values from
                            // other programs are kept.
                            if (rx.Match(valueName).Success)
                            {
                                this.deletePDFRegistryValue(RegistrySubKeyPrinterJobControl, valueName);
                            }
                        }
                        catch { }
                    }
                }
            }

            // clean out the 64 bit registry keys we create as well
            {
                try
                {
                    // Deleted explicitly because its name need not contain either word the pattern
                    // looks for.
                    this.deletePDFRegistryValue(this.RegistrySubKeyPrinterJobControl, AppPath64);
                }
                catch { }
            }

            return true;
        }
        /// <summary>
        /// Nothing is released here; restoring the registry is PrintCleanup's job.
        /// </summary>
        public void Dispose()
        {
            return;
        }
    }
}
