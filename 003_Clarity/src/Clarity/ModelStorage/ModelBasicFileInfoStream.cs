using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Runtime.InteropServices;

using log4net;

using Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model;

using Clarity.OleFile;

namespace Clarity.ModelStorage
{

    //Version   | version number
    //----------+------------------------------------------------------------
    //     1    | Path of model's last save
    //     3    | Added the default document opening option
    //     4    | Added Revit LT as a product flavor
    //     5    | Added model identity (GUID) for future worksharing support
    //     6    | Added current session's locale when saved
    //     7    | Added flag that indicates whether all local changes were saved to central model
    //     8    | Central model's version number corresponding to the last reload latest; added central model episode GUID corresponding to the last reload latest
    //     9    | The unique document version identifier
    //    13    | Build string needed for upgrade

    public class BasicFileInfo
    {

        /// <summary>
        /// Version number of the BasicFileInfo stream stored in a .rfa file.
        /// </summary>
        public BasicFileInfoStreamVersion Version { get; set; }

        /// <summary>
        /// True if the model has been enabled for worksharing.
        /// </summary>
        public Boolean IsWorkshared { get; set; }

        /// <summary>
        /// The worksharing state of the model.
        /// </summary>
        public WorksharingState WorksharingState { get; set; }

        /// <summary>
        /// The Revit username that saved the model.
        /// </summary>
        public String Username { get; set; }

        /// <summary>
        /// The path to the cnetral model.
        /// This may be different from the central path found in the WorksharingData stream.
        /// </summary>
        public String CentralPath { get; set; }

        /// <summary>
        /// The build version of Revit that saved the model.
        /// </summary>
        public String BuildVersion { get; set; }

        /// <summary>
        /// The path to the model when it was last saved.
        /// </summary>
        public String SavedPath { get; set; }

        /// <summary>
        /// The default document opening option.
        /// </summary>
        public int OpenWorksetDefault { get; set; }

        /// <summary>
        /// True, if the model is a Revit LT model.
        /// </summary>
        public Boolean IsLT { get; set; }

        /// <summary>
        /// The GUID identifying the central model.
        /// </summary>
        public ModelIdentity CentralIdentity { get; set; }

        /// <summary>
        /// The session's locale when the model was saved.
        /// </summary>
        public String LocaleWhenSaved { get; set; }

        /// <summary>
        /// True if all local changes were saved to the central model.
        /// </summary>
        public Boolean AllLocalChangesSavedToCentral { get; set; }

        /// <summary>
        /// Central model's version number corresponding to the last reload latest.
        /// </summary>
        public int LatestCentralVersion { get; set; }

        /// <summary>
        /// Central model's episode GUID corresponding to the last reload latest.
        /// </summary>
        public GUIDValue LatestCentralEpisodeGUID { get; set; }

        /// <summary>
        /// The unique document version identifier.
        /// </summary>
        public GUIDValue UniqueDocumentVersionGUID { get; set; }

        /// <summary>
        /// The number of saves for the unique document version identifier.
        /// </summary>
        public int UniqueDocumentVersionSequence { get; set; }

        /// <summary>
        /// Revit version in simple string form e.g. 2014
        /// </summary>
        public String RevitVersion { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BasicFileInfo()
        {
            // These defaults stand for fields absent from older stream versions. The Version
            // default is always replaced by the first value read.
            this.Version = BasicFileInfoStreamVersion.BFISV_UniqueDocumentVersionIdentifier;
            this.IsWorkshared = true;
            this.WorksharingState = WorksharingState.WS_Central;
            this.Username = String.Empty;
            this.CentralPath = String.Empty;
            this.BuildVersion = String.Empty;
            this.SavedPath = String.Empty;
            this.OpenWorksetDefault = 3;
            this.IsLT = false;
            this.CentralIdentity = ModelIdentity.InvalidModelIdentity;
            // The "???" locale, -1 version, Invalid GUIDs and zero sequence stay in place when the
            // stream version predates the matching field.
            this.LocaleWhenSaved = "???";
            this.AllLocalChangesSavedToCentral = false;
            this.LatestCentralVersion = -1;
            this.LatestCentralEpisodeGUID = GUIDValue.Invalid;
            this.UniqueDocumentVersionGUID = GUIDValue.Invalid;
            this.UniqueDocumentVersionSequence = 0;
            // Stays "UNKNOWN" when neither the stream nor parseRevitVersion supplies a year.
            this.RevitVersion = "UNKNOWN";
        }

        /// <summary>
        /// Output the Basic File Info to a string form.
        /// </summary>
        /// <returns>String form of the Basic File Info</returns>
        public override String ToString()
        {
            StringBuilder info = new StringBuilder();
            //Worksharing state should always print.
            info.Append("Worksharing: ");
            // When IsWorkshared is false, that result wins over whatever WorksharingState holds.
            if (this.IsWorkshared == false)
                info.Append("Not enabled");
            else if (this.WorksharingState == WorksharingState.WS_Local)
                info.Append("Local");
            else if (this.WorksharingState == WorksharingState.WS_Central)
                info.Append("Central");
            else if (this.WorksharingState == WorksharingState.WS_InProgress)
                info.Append("In progress");
            else if (this.WorksharingState == WorksharingState.WS_CreatedLocal)
                info.Append("Created Local");
            else
                info.Append("Unknown");
            info.AppendLine();

            info.Append("Username: ");
            info.AppendLine(this.Username);

            info.Append("Central Model Path: ");
            info.AppendLine(this.CentralPath);

            info.Append("Revit Build: ");
            info.AppendLine(this.BuildVersion);

            // These version gates mirror the ones in ReadFromStreamFile, so fields that were never
            // read are not printed with their defaults.
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_PathOfLastSave)
            {
                info.AppendLine(String.Format("Last Save Path: {0}", this.SavedPath));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_AddedOpenWorksetDefault)
            {
                info.AppendLine(String.Format("Open Workset Default: {0}", this.OpenWorksetDefault));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_AddedRevitLTFlavor)
            {
                info.AppendLine(String.Format("Revit LT File: {0}", this.IsLT));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_AddedModelIdentity)
            {
                info.AppendLine(String.Format("Central Model Identity: {0}", this.CentralIdentity.IdentityGUID.GUID.ToString()));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_AddedModelLocale)
            {
                info.AppendLine(String.Format("Locale When Saved: {0}", this.LocaleWhenSaved));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_AddedAllLocalChangesSavedToCentralFlag)
            {
                info.AppendLine(String.Format("All Local Changes Saved To Central: {0}", this.AllLocalChangesSavedToCentral));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_AddedCentralModelEpisodeAndVersionFromReloadLatest)
            {
                info.AppendLine(String.Format("Central model's version number corresponding to the last reload latest: {0}", this.LatestCentralVersion));
                info.AppendLine(String.Format("Central model's episode GUID corresponding to the last reload latest: {0}", this.LatestCentralEpisodeGUID.ToString()));
            }
            if (this.Version >= BasicFileInfoStreamVersion.BFISV_UniqueDocumentVersionIdentifier)
            {
                info.AppendLine(String.Format("The unique document version identifier is {0} for {1} saves.", this.UniqueDocumentVersionGUID.GUID.ToString(), this.UniqueDocumentVersionSequence));
            }

            return info.ToString();
        }


        /// <summary>
        /// Take in two build strings and evaluate if their Revit version is acceptably close enough
        /// for upgrade purposes.  Ex:
        /// "Autodesk Revit 2012 (Build: 20111022_1830)" is the same as "Autodesk Revit 2012 (Build: 20111017_1830)"
        /// since they are both the revit 2012 models.
        /// </summary>
        /// <param name="oldBuild">The older build in question.</param>
        /// <param name="newBuild">The newer build in question.</param>
        /// <returns>True if the two builds are considered the same, otherwise false.</returns>
        public static bool IsBuildTheSame(String oldBuild, String newBuild)
        {
            // Null arguments throw. Empty strings are compared like any other value.
            if (oldBuild == null)
                throw new ArgumentNullException("oldBuild");
            if (newBuild == null)
                throw new ArgumentNullException("newBuild");

            //A shortcut - if they are equal (case insensitive) then we are done - no need to do further processing.
            if (oldBuild.ToLower() == newBuild.ToLower())
                return true;

            // look for revit version numbers in case they are different in the BasicFileInfo data.
            // for example: "Autodesk Revit 2012 (Build: 20111017_1830(f))"
            Regex regMatchVersion = new Regex(".*Autodesk Revit.+(20[0-9][0-9]).+\\(Build:(.+)\\)", RegexOptions.IgnoreCase);
            // Group 1 captures the year, and group 2 captures everything between "(Build:" and the
            // last ")". Example: "Autodesk Revit 2012 (Build: 20111017_1830(f))" gives group 1
            // "2012" and group 2 " 20111017_1830(f)".
            Match oldMatch = regMatchVersion.Match(oldBuild);
            Match newMatch = regMatchVersion.Match(newBuild);
            bool retVal = false;
            // Both strings must match the pattern. Only group 2 is compared, with case-sensitive
            // ordinal equality; the year and prefix are not compared here.
            if ((oldMatch.Success == true) && (newMatch.Success == true))
            {
                retVal = (oldMatch.Groups[2].Value == newMatch.Groups[2].Value);
            }

            //If there was no match (which means the builds are different) - check to see if the builds are
            //in the equivalent list.
            if (retVal == false)
            {
                // The table is searched only by exact, case-sensitive key, with oldBuild tried
                // first and then newBuild, one direction per entry. Equivalences are not chained.
                if (_EquivalentBuilds.ContainsKey(oldBuild))
                    retVal = (_EquivalentBuilds[oldBuild] == newBuild);
                else if (_EquivalentBuilds.ContainsKey(newBuild))
                    retVal = (_EquivalentBuilds[newBuild] == oldBuild);                
            }

            //Check to see if build numbers are the same.
            if (retVal == false)
            {
                String oldIdentifier = "";
                String newIdentifier = "";
                // The helper fills the identifiers by reference. If both stay empty, only the two
                // returned numbers decide the result.
                int buildOld = Telsavia.Tasks.RevitFile.getBuildNumberFromString(oldBuild, ref oldIdentifier);
                int buildNew = Telsavia.Tasks.RevitFile.getBuildNumberFromString(newBuild, ref newIdentifier);
                //If neither build has an identifier, just look for the same build number.
                if (String.IsNullOrEmpty(oldIdentifier) && String.IsNullOrEmpty(newIdentifier))
                    return (buildOld == buildNew);
                
                //Check first to be sure our two are the same build version of Revit.
                retVal = (oldIdentifier == newIdentifier);

                // Different identifiers with the same build number still get a date comparison
                // below.
                if (retVal == false)
                {
                    //First check to see if the builds are similar enough.
                    if (buildOld != buildNew)
                        //Build number isn't the same in the build number - this isn't the same.
                        return false;

                    // Group 1 is an 8-digit date and group 2 a 4-digit time before a parenthesized
                    // suffix. Only the dates are compared, so "20150127_1515(x64)" and
                    // "20150127_0715(x64)" count as the same, while any date difference gives
                    // false.
                    Regex newReg = new Regex(@".*([0-9]{8})_([0-9]{4})\((.+)\)");
                    Match oldDateMatch = newReg.Match(oldBuild);
                    Match newDateMatch = newReg.Match(newBuild);
                    if (oldDateMatch.Success && newDateMatch.Success)
                    {
                        int oldVal = int.Parse(oldDateMatch.Groups[1].Value);
                        int newVal = int.Parse(newDateMatch.Groups[1].Value);
                        if (oldVal < newVal)
                            return false;
                        else if (oldVal == newVal)
                            return true;
                        else
                            return false;
                    }

                    // buildOld already equals buildNew at this point, so this branch always
                    // returns true.
                    if (buildOld == buildNew)
                        return true;
                    else
                        return false;
                }
            }

            return retVal;
        }


        #region STATIC_VALUES_FOR_DETERMINING_EQUIVALENT_BUILDS

        /// <summary>
        /// Each pair makes two exact build strings equivalent in either direction. Keys must be
        /// unique, so a build string can appear as a key for only one partner.
        /// </summary>
        private static Dictionary<String, String> _EquivalentBuilds = new Dictionary<String, String>()
        {
            { "Autodesk Revit 2015 (Build: 20140903_1530(x64))", "Autodesk Revit 2015 (Build: 20140905_0730(x64))" },
            { "Autodesk Revit 2015 (Build: 20150127_1515(x64))", "Autodesk Revit 2015 (Build: 20150127_0715(x64))" },
            { "Autodesk Revit 2015 (Build: 20141119_1515(x64))", "Autodesk Revit 2015 (Build: 20141119_0715(x64))" },
            { "Autodesk Revit 2015 (Build: 20150303_1515(x64))", "Autodesk Revit 2015 (Build: 20150303_0715(x64))" },
            { "Autodesk Revit 2015 (Build: 20150512_1015(x64))", "Autodesk Revit 2015 (Build: 20150511_0715(x64))" },
            { "Autodesk Revit 2015 (Build: 20150702_1515(x64))", "Autodesk Revit 2015 (Build: 20150704_0715(x64))" },
            {  "Autodesk Revit 2015 (Build: 20151007_1515(x64))", "Autodesk Revit 2015 (Build: 20151008_0715(x64))" }
        };

        #endregion  //STATIC_VALUES_FOR_DETERMINING_EQUIVALENT_BUILDS

    } //CLASS




    /// <summary>
    /// Class to read the BasicFileInfo stream out of the Ole Structured Storage object.
    /// </summary>
    public class ModelBasicFileInfoStream : ModelNonElementStreamBase
    {

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Creates an instance of BasicFileInfo
        /// </summary>
        /// <param name="dataFormatVersion">core version of the .rvt or .rfa file</param>
        public ModelBasicFileInfoStream(RVTReader.RVT.DataFormatVersion dataFormatVersion)
            : base(dataFormatVersion, ModelDataStreamType.mdstBasicFileInfo)
        {
        }


        #region READ_FROM_MODEL_DATA_FOLDER

        /// <summary>
        /// Read the basic file info from an extracted MDS folder
        /// </summary>
        /// <param name="modelDataFolderPath">Path to the model data folder from the rsmdp file</param>
        /// <returns>ModelBasicFileInfo with the data read from the MDS folder</returns>
        public BasicFileInfo ReadFromModelDataFolder(String modelDataFolderPath)
        {
            // Uses the same parser as the .rvt path, reading the stream file directly without
            // extracting it first.
            String basicFileInfoStreamFilePath = this.getLastestStreamFileFromModelDataFolder(modelDataFolderPath);
            return this.ReadFromStreamFile(basicFileInfoStreamFilePath);
        }

        #endregion  //READ_FROM_MODEL_DATA_FOLDER



        #region READ_FROM_RVT_FILE

        /// <summary>
        /// Read the ModelBasicFileInfo from a .rvt file.
        /// </summary>
        /// <param name="rvtFilePath">The path to the .rvt file in question.</param>
        /// <returns>Instance of basic info on the file.null if there is an error reading it.</returns>
        public BasicFileInfo ReadFromRVTFile(String rvtFilePath)
        {
            // A missing file is logged and yields null; it does not throw.
            if (File.Exists(rvtFilePath) == false)
            {
                log.Warn("Specified Revit File does not exist: " + rvtFilePath);
                return null;
            }

            // With exclusive sharing, the open fails while another process holds the file. That
            // failure is logged below as the share-violation case.
            StorageMode StorageModes = StorageMode.ShareExclusive;
            OleRootStorage rootStorage = new OleRootStorage();

            BasicFileInfo retVal = null;
            String tempModelBasicFileInfoFilename = String.Empty;

            try
            {
                // A false return goes straight to null. The finally block still closes the
                // storage.
                if (rootStorage.Open(rvtFilePath, (int)StorageModes) == false)
                {
                    log.Info("Unable to open OleRootStorage for: " + rvtFilePath);
                    return null;
                }

                //Open the Basic Info Stream
                StorageMode grfStreamMode = StorageMode.ShareExclusive;


                try
                {
                    // The temp file is created before the stream is opened, so the finally block
                    // deletes it on every later path. It stays empty until Export fills it.
                    tempModelBasicFileInfoFilename = Path.GetTempFileName();
                }
                catch
                {
                    log.Warn("Unable to create temporary file needed to read basic file info.  Often, this occurs when the temp directory (%TEMP%) contains more than 65535 temp files.  Clean out the directory and try again.");
                    throw;
                }
                log.Info("Populating temp file " + tempModelBasicFileInfoFilename + " with Revit header information.");

                // Disposing here releases the COM stream before parsing. The root storage disposes
                // it again on Close, which does nothing the second time.
                using (OleStream basicInfoStream = rootStorage.OpenStream(this.m_ModelDataStreamIdentifier.StreamName, grfStreamMode))
                {
                    if (basicInfoStream.Export(tempModelBasicFileInfoFilename) == false)
                    {
                        log.Info("Unable to Export Ole Stream to Temp File for: " + rvtFilePath);
                        return null;
                    }
                }

                //Read out the binary stream to the model header.
                log.Debug("Reading temp stream file " + tempModelBasicFileInfoFilename + ".");
                // Parsing works on the temp copy after the COM stream has been released.
                retVal = this.ReadFromStreamFile(tempModelBasicFileInfoFilename);
            }
            catch (RVTReader.RVT.OleCOMException excOle)
            {
                //We can handle some of these exceptions alot nicer...
                if ((excOle != null) && (excOle.InnerException != null))
                {
                    // OleStorage wraps the COMException carrying the HRESULT as InnerException.
                    // Only that shape gets code-specific logging.
                    COMException excCom = excOle.InnerException as COMException;
                    if (excCom != null)
                    {
                        String text = "UNKNOWN";
                        // These signed codes are the two storage errors named in the text beside
                        // them. Any other code is logged as UNKNOWN.
                        if (excCom.ErrorCode == -2147287008)
                            text = "FILE_IN_USE (STG_E_SHAREVIOLATION)";
                        if (excCom.ErrorCode == -2147287038)
                            text = "FILE_NOT_FOUND (STG_E_FILENOTFOUND)";

                        log.Debug("OLECOM Error attempting to read file: " + rvtFilePath + " code: " + excCom.ErrorCode.ToString() + ": " + text);
                        if (excCom.InnerException != null)
                        {
                            log.Info("  ==> Inner exception: " + excCom.InnerException.GetType().Name + ": " + excCom.InnerException.Message);
                        }

                        // Every COM failure returns null, so callers never see these exceptions.
                        return null;
                    }
                }

                //otherwise, just log the error.
                log.Info("Unexpected OLECOM Error attempting to read file: " + rvtFilePath);
                return null;
            }
            catch (System.Runtime.InteropServices.COMException excCom)
            {
                log.Info("COM Error attempting to read file: " + rvtFilePath + " code: " + excCom.ErrorCode.ToString());
                if (excCom.InnerException != null)
                {
                    log.Info("  ==> Inner exception: " + excCom.InnerException.GetType().Name + ": " + excCom.InnerException.Message);
                }

                return null;
            }
            catch (Exception exc)
            {
                log.Error("Error reading basic file info/OleStorage for: " + rvtFilePath, exc);
                return null;
            }
            finally
            {
                // This also runs after the early null returns in the try block. Close(false) skips
                // Commit because this path only reads.
                try
                {
                    rootStorage.Close(false);
                    if (String.IsNullOrEmpty(tempModelBasicFileInfoFilename) == false)
                        File.Delete(tempModelBasicFileInfoFilename);
                }
                catch (Exception exc)
                {
                    // A cleanup failure is only logged and does not replace the value already
                    // being returned.
                    log.Error("Exception when closing storage and deleting file: " + tempModelBasicFileInfoFilename, exc);
                }
            }

            return retVal;
        }

        #endregion  //READ_FROM_RVT_FILE

        #region READ_FROM_STREAM_FILE

        /// <summary>
        /// Read the model basic file info from a raw stream file.
        /// </summary>
        /// <param name="basicFileInfoFilename">The path to the file in question.</param>
        /// <returns>Basic File Info structure of the file.</returns>
        protected BasicFileInfo ReadFromStreamFile(String basicFileInfoFilename)
        {
            if (File.Exists(basicFileInfoFilename) == false)
            {
                // A missing stream file yields null; it does not throw.
                log.Error("Expected RS BasicInfo File was not present? " + basicFileInfoFilename);
                return null;
            }

            BasicFileInfo retVal = new BasicFileInfo();


            //Read the stream and construct the basic file info
            using (BinaryReader reader = new BinaryReader(File.Open(basicFileInfoFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Unicode))
            {
                try
                {
                    //Start reading the data.
                    retVal.Version = (BasicFileInfoStreamVersion)reader.ReadInt32();
                    // The layout is sequential: an Int32 version, a one-byte bool, a byte state,
                    // then length-prefixed strings. Each later field exists only from its version
                    // onward, so these reads must keep this order.
                    retVal.IsWorkshared = reader.ReadBoolean();
                    retVal.WorksharingState = (WorksharingState)reader.ReadByte();
                    retVal.Username = readString(reader);
                    retVal.CentralPath = readString(reader);

                    // From this version on, a year string comes before the build string. Older
                    // streams carry only the build, and the year is parsed from it at the end.
                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedBasicFileInfoStreamVersionTwoPointTwelve)
                    {
                        retVal.RevitVersion = readString(reader);
                        retVal.BuildVersion = readString(reader);
                    }
                    else
                    {
                        retVal.BuildVersion = readString(reader);
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_PathOfLastSave)
                    {
                        retVal.SavedPath = readString(reader);
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedOpenWorksetDefault)
                    {
                        retVal.OpenWorksetDefault = reader.ReadInt32();
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedRevitLTFlavor)
                    {
                        retVal.IsLT = reader.ReadBoolean();
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedModelIdentity)
                    {
                        // A malformed GUID string is logged and the default is kept. Reading
                        // continues because the string has already been consumed.
                        String centralModelIdentity = readString(reader);
                        try
                        {
                            retVal.CentralIdentity = new ModelIdentity(new GUIDValue(new Guid(centralModelIdentity)));
                        }
                        catch (FormatException exc)
                        {
                            log.Error("Central Identity " + centralModelIdentity + " is not in the correct format for a Guid. " + exc.Message);
                        }
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedModelLocale)
                    {
                        retVal.LocaleWhenSaved = readString(reader);
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedAllLocalChangesSavedToCentralFlag)
                    {
                        retVal.AllLocalChangesSavedToCentral = reader.ReadBoolean();
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_AddedCentralModelEpisodeAndVersionFromReloadLatest)
                    {
                        retVal.LatestCentralVersion = reader.ReadInt32();
                        String centralModelEpisode = readString(reader);
                        try
                        {
                            retVal.LatestCentralEpisodeGUID = new GUIDValue(new Guid(centralModelEpisode));
                        }
                        catch (FormatException exc)
                        {
                            log.Error("LatestCentralEpisodeGUID " + centralModelEpisode + " is not in the correct format for a Guid. " + exc.Message);
                        }
                    }

                    if (retVal.Version >= BasicFileInfoStreamVersion.BFISV_UniqueDocumentVersionIdentifier)
                    {
                        String uniqueDocVersionId = readString(reader);
                        try
                        {
                            retVal.UniqueDocumentVersionGUID = new GUIDValue(new Guid(uniqueDocVersionId));
                        }
                        catch (FormatException exc)
                        {
                            log.Error("UniqueDocumentVersionGUID " + uniqueDocVersionId + " is not in the correct format for a Guid. " + exc.Message);
                        }
                        // The sequence is read whether or not the GUID string parsed, which keeps
                        // the reader aligned.
                        retVal.UniqueDocumentVersionSequence = reader.ReadInt32();
                    }

                    // This runs after all reads, once BuildVersion is set, and only for streams
                    // that carry no separate year string.
                    if (retVal.Version < BasicFileInfoStreamVersion.BFISV_AddedBasicFileInfoStreamVersionTwoPointTwelve)
                    {
                        parseRevitVersion(retVal);
                    }

                }
                catch (Exception exc)
                {
                    // A truncated or corrupt stream throws partway through. The whole result is
                    // then null, never partly filled.
                    log.Error("Error reading RS Basic Info File: " + basicFileInfoFilename, exc);
                    return null;
                }
                finally
                {
                    reader.Close();
                }
            }//END of using BinaryReader

            return retVal;
        }

        #endregion


        /// <summary>
        /// Parse the build version to get the simple revit version YYYY
        /// </summary>
        /// <param name="basicFileInfo">The file info struct to set the revit version for</param>
        private void parseRevitVersion(BasicFileInfo basicFileInfo)
        {
            // Same pattern as IsBuildTheSame, with group 1 as the year. Example: "Autodesk Revit
            // 2012 (Build: 20111017_1830(f))" sets "2012". With no match, RevitVersion stays
            // "UNKNOWN".
            Regex reg = new Regex(".*Autodesk Revit.+(20[0-9][0-9]).+\\(Build:(.+)\\)", RegexOptions.IgnoreCase);
            Match match = reg.Match(basicFileInfo.BuildVersion);
            if (match.Success)
            {
                basicFileInfo.RevitVersion = match.Groups[1].Value;
            }
        }


        #region STATIC_HELPERS

        /// <summary>
        /// Reads a length prefixed, unicode string from a binary reader.
        /// This always reads a int32 then the bytes.
        /// </summary>
        /// <param name="reader">the binary reader to read from.</param>
        /// <returns>The string retrieved from the binary reader.</returns>
        private static String readString(BinaryReader reader)
        {
            // The count is in UTF-16 code units of two bytes each, with no terminator. For
            // example, a prefix of 5 reads 10 bytes. Zero or negative reads nothing more and
            // returns empty.
            Int32 countOfChars = reader.ReadInt32();
            if (countOfChars > 0)
            {
                // At end of stream, ReadBytes returns fewer bytes without throwing, so a cut-off
                // string comes back short. A count above 1073741823 overflows to a negative length
                // and throws.
                Byte[] byteVersion = reader.ReadBytes(2 * countOfChars);
                return new String(Encoding.Unicode.GetChars(byteVersion));
            }
            return String.Empty;
        }

        #endregion      //STATIC_HELPERS


    } //CLASS

} //NAMESPACE
