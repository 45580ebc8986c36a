/*
 * Scans one model data folder and picks, for each stream, the file that counts as current.
 * Initialize lists `<stream>.<n>.dat` files for each non-element stream type that the data format
 * version covers, keeping the highest n per stream. It also lists `<id>_<count>.rws` element
 * stream files, keeping the lowest count per id, and can then run a sanity check that the chosen
 * files exist. Files that lose a comparison go into per-kind delete lists. GetLatestStreamFiles
 * runs Initialize when needed and copies the chosen full paths into the caller's dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model;
using Clarity.ModelStorage;
using RVTReader.RVT;

namespace Clarity.VersionManager
{
    /// <summary>
    /// One ModelDataVersionManager instance can only manage one version folder.
    /// </summary>
    public class ModelDataVersionManager : IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Holds the highest version seen so far for one non-element stream, together with the name
        /// of the file that carries it.
        /// </summary>
        private class NonElemStreamVersionAndFileNamePair
        {
            public VersionNumber StreamVersion { get; set; } = null;
            public string StreamFileName { get; set; } = null;

            public NonElemStreamVersionAndFileNamePair(VersionNumber version, string filename)
            {
                StreamVersion = version;
                StreamFileName = filename;
            }
        }

        /// <summary>
        /// Holds, for one element stream id, the element count of the currently chosen file and
        /// that file's name; a smaller count replaces a larger one.
        /// </summary>
        private class ElemStreamElementCountAndFileNamePair
        {
            public int ElementCount { get; set; } = 0;
            public string StreamFileName { get; set; } = null;

            public ElemStreamElementCountAndFileNamePair(int elemCount, string filename)
            {
                ElementCount = elemCount;
                StreamFileName = filename;
            }
        }

        private string mModelStoragePath = null;
        /// <summary>
        /// Folder scanned by Initialize; names stored in the dictionaries are relative to it and
        /// are combined with it only when returned.
        /// </summary>
        private string mModelDataPath = null;
        /// <summary>
        /// Decides in Initialize which stream type is the last one expected.
        /// </summary>
        private DataFormatVersion mDataFormatVersion = DataFormatVersion.First;
        /// <summary>
        /// True only after Initialize completes and its optional sanity check passes;
        /// GetLatestStreamFiles uses it to avoid scanning again.
        /// </summary>
        private bool mIsInitialized = false;
        /// <summary>
        /// Keyed by the lowercased data name of each stream type, filled by
        /// DetermineNonElementStream.
        /// </summary>
        private IDictionary<string, NonElemStreamVersionAndFileNamePair> mNonElementStreamLatestVersionDict = null;
        private ICollection<string> mNonElementStreamFileNamesToDelete = null;
        /// <summary>
        /// Keyed by the numeric id parsed from an element stream file name.
        /// </summary>
        private IDictionary<int, ElemStreamElementCountAndFileNamePair> mElementStreamLatestVersionDict = null;
        private ICollection<string> mElementStreamFileNamesToDelete = null;
        /// <summary>
        /// Highest element stream id seen, or -1 when none; GetLatestStreamFiles returns this id's
        /// file even when its count is zero.
        /// </summary>
        private int mLatestElementStreamNum = -1;

        /// <summary>
        /// Upper bound of the stream-type loops in Initialize and CheckSanity; Initialize
        /// overwrites it from mDataFormatVersion.
        /// </summary>
        private ModelDataStreamType mLastModelDataStreamType = ModelDataStreamType.mdstProjectInformation;
        public ModelDataStreamType LastModelDataStreamType
        {
            get
            {
                return mLastModelDataStreamType;
            }

        }

        /// <summary>
        /// Leaves mModelDataPath null, so Initialize on an instance built with this constructor
        /// throws DirectoryNotFoundException.
        /// </summary>
        public ModelDataVersionManager(string strModelStoragePath)
        {
            mModelStoragePath = strModelStoragePath;
        }

        /// <summary>
        /// Only stores its arguments; no file is read until Initialize.
        /// </summary>
        public ModelDataVersionManager(string modelDataPath, DataFormatVersion formatVersion)
        {
            mModelDataPath = modelDataPath;
            mDataFormatVersion = formatVersion;
            mIsInitialized = false;
        }

        /// <summary>
        /// Rebuilds all state from the folder on each call, so a second call discards earlier
        /// results. It returns false only when checkSanity is requested and CheckSanity returns
        /// false. A missing stream or file makes CheckSanity throw FileNotFoundException instead,
        /// and a missing folder throws DirectoryNotFoundException; in both cases mIsInitialized
        /// stays false.
        /// </summary>
        public bool Initialize(bool checkSanity)
        {
            mIsInitialized = false;

            // Older formats have fewer stream types: First stops at mdstBasicFileInfo, the two
            // middle formats stop at mdstTransmissionData, and the newest or any unknown value
            // goes up to mdstProjectInformation.
            switch (mDataFormatVersion)
            {
                case DataFormatVersion.First:
                    mLastModelDataStreamType = ModelDataStreamType.mdstBasicFileInfo;
                    break;
                case DataFormatVersion.HaveContentDocumentsStream:
                case DataFormatVersion.HaveTransmissionDataStream:
                    mLastModelDataStreamType = ModelDataStreamType.mdstTransmissionData;
                    break;
                case DataFormatVersion.HaveProjectInformationStream:
                default:
                    mLastModelDataStreamType = ModelDataStreamType.mdstProjectInformation;
                    break;
            }

            if (string.IsNullOrEmpty(mModelDataPath) || !Directory.Exists(mModelDataPath))
            {
                throw new DirectoryNotFoundException("Not found " + mModelDataPath);
            }
            else
            {
                mNonElementStreamLatestVersionDict = new Dictionary<string, NonElemStreamVersionAndFileNamePair>();
                mNonElementStreamFileNamesToDelete = new List<string>();
                mElementStreamLatestVersionDict = new Dictionary<int, ElemStreamElementCountAndFileNamePair>();
                mElementStreamFileNamesToDelete = new List<string>();
                mLatestElementStreamNum = -1;

                // Walks the enum values in numeric order from mdstGlobalData to the bound chosen
                // above, so only the stream types the format version covers are looked for.
                for (ModelDataStreamType i = ModelDataStreamType.mdstGlobalData; i <= mLastModelDataStreamType; ++i)
                {
                    string streamName = (new ModelDataStreamIdentifier(i)).DataName.ToLower();
                    string searchString = streamName + ".*.dat";
                    string[] files = Directory.GetFiles(mModelDataPath, searchString);
                    foreach (string file in files)
                    {
                        string strExt = Path.GetExtension(file).ToLowerInvariant();
                        // Directory.GetFiles with a three-character extension in the pattern also
                        // returns files whose extension only starts with it, such as .data, so the
                        // exact extension is checked again.
                        if (strExt != ".dat")
                        {
                            continue;
                        }
                        else
                        {
                            string strFileName = Path.GetFileName(file);
                            DetermineNonElementStream(streamName, strFileName);
                        }
                    }
                }

                // Element streams are found by extension alone; DetermineElementStream discards
                // names that do not parse.
                string elemStreamPattern = "*.rws";
                string[] elemStreamFiles = Directory.GetFiles(mModelDataPath, elemStreamPattern);
                foreach (string file in elemStreamFiles)
                {
                    string strExt = Path.GetExtension(file).ToLowerInvariant();
                    // Same exact-extension check as above, for longer extensions that the pattern
                    // also matches.
                    if (strExt != ".rws")
                    {
                        continue;
                    }

                    string strFileName = Path.GetFileName(file);
                    DetermineElementStream(strFileName);
                }

                // Without the check, any existing folder counts as initialized, even one that
                // holds no stream files.
                bool isValid = checkSanity ? CheckSanity() : true;
                mIsInitialized = isValid;

                return isValid;
            }
        }

        /// <summary>
        /// Initialize must be called before calling this function.
        /// </summary>
        public bool GetLatestStreamFiles(ref IDictionary<string, string> nonElemStreamFiles, ref IDictionary<int, string> elemStreamFiles)
        {
            // Runs the sanity check by default when initialization is still needed.
            return GetLatestStreamFiles(ref nonElemStreamFiles, ref elemStreamFiles, true);
        }

        /// <summary>
        /// Initialize must be called before calling this function.
        /// </summary>
        public bool GetLatestStreamFiles(ref IDictionary<string, string> nonElemStreamFiles, ref IDictionary<int, string> elemStreamFiles, bool checkSanity)
        {
            try
            {
                // Initializes on first use with the given checkSanity; once initialized, later
                // calls reuse the scan and ignore checkSanity. Exceptions from Initialize reach
                // the caller unchanged.
                if (!mIsInitialized)
                {
                    if (!Initialize(checkSanity)) return false;
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Dictionary.Add throws on a key that is already present, so the passed dictionaries
            // must not already hold these stream names or ids, and a second call with the same
            // dictionaries throws.
            foreach (var key in mNonElementStreamLatestVersionDict.Keys)
            {
                nonElemStreamFiles.Add(key, Path.Combine(mModelDataPath, mNonElementStreamLatestVersionDict[key].StreamFileName));
            }

            foreach (var key in mElementStreamLatestVersionDict.Keys)
            {
                // Element streams whose chosen file has count zero are left out, except the one
                // with the highest id. Example: with 3_0.rws, 4_2.rws and 5_0.rws, ids 4 and 5 are
                // returned and id 3 is skipped.
                if (mElementStreamLatestVersionDict[key].ElementCount <= 0 && key != mLatestElementStreamNum)
                {
                    continue;
                }

                elemStreamFiles.Add(key, Path.Combine(mModelDataPath, mElementStreamLatestVersionDict[key].StreamFileName));
            }

            return true;
        }

        /// <summary>
        /// Determine newest non-element stream
        /// stream data includes Global\BasicFileInfo, Global\PartAtom, \Global\ProjectInformation, Global\Latest, TransmissionData
        /// </summary>
        /// <param name="nonElementStreamDataName">stream data name</param>
        /// <param name="nonElementStreamFileName">stream file name</param>
        private void DetermineNonElementStream(string nonElementStreamDataName, string nonElementStreamFileName)
        {
            if (string.IsNullOrEmpty(nonElementStreamDataName) || string.IsNullOrEmpty(nonElementStreamFileName))
            {
                return;
            }

            char[] myChars = { '.' };
            // The extension is removed first, so name.12.dat splits into two parts and
            // name.12.5.dat into three; any other number of parts is ignored.
            string[] lines = Path.GetFileNameWithoutExtension(nonElementStreamFileName).Split(myChars);
            if (lines.Length <= 1 || lines.Length >= 4)
            {
                return;
            }

            int nChunkIndex = -1;
            try
            {
                // The second part must be a whole number; text that Convert.ToInt32 rejects, or a
                // value outside int range, drops the file.
                nChunkIndex = Convert.ToInt32(lines[1]);
            }
            catch (Exception)
            {
                return;
            }

            string streamNameExt = lines[0].ToLower();
            // The prefix is lowercased to compare with the lowercased stream name; a negative
            // number is rejected here.
            if (nonElementStreamDataName.CompareTo(streamNameExt) != 0 || nChunkIndex < 0)
            {
                return;
            }

            // With two parts, the number becomes the version. Example: name.3.dat then name.7.dat
            // keeps 7 and marks name.3.dat for deletion; a later name.5.dat is marked itself; an
            // equal version is neither kept nor marked, so the first file listed stays.
            if (lines.Length == 2)
            {
                VersionNumber vn = new VersionNumber(nChunkIndex);
                if (!mNonElementStreamLatestVersionDict.ContainsKey(nonElementStreamDataName))
                {
                    mNonElementStreamLatestVersionDict[nonElementStreamDataName] = new NonElemStreamVersionAndFileNamePair(vn, nonElementStreamFileName);
                }
                else
                {
                    NonElemStreamVersionAndFileNamePair vfPair = mNonElementStreamLatestVersionDict[nonElementStreamDataName];
                    if (vn.Version > vfPair.StreamVersion.Version)
                    {
                        mNonElementStreamLatestVersionDict[nonElementStreamDataName] = new NonElemStreamVersionAndFileNamePair(vn, nonElementStreamFileName);
                        mNonElementStreamFileNamesToDelete.Add(vfPair.StreamFileName);
                    }
                    else if (vn.Version < vfPair.StreamVersion.Version)
                    {
                        mNonElementStreamFileNamesToDelete.Add(nonElementStreamFileName);
                    }
                }
            }
            else // unexpected file format
            {
                int nElemCount = -1;
                try
                {
                    // Three parts, as in name.3.5.dat: the file is never chosen, and it is marked
                    // for deletion only when its third part parses as a non-negative integer.
                    nElemCount = Convert.ToInt32(lines[2]);
                }
                catch (Exception)
                {
                    return;
                }

                if (nElemCount >= 0)
                {
                    mNonElementStreamFileNamesToDelete.Add(nonElementStreamFileName);
                }
            }
        }

        /// <summary>
        /// Determine newest element stream
        /// </summary>
        /// <param name="elementStreamFileName">stream file name</param>
        private void DetermineElementStream(string elementStreamFileName)
        {
            if (string.IsNullOrEmpty(elementStreamFileName))
            {
                return;
            }

            char[] myChars = { '_' };
            // Once the extension is removed, an element stream name must be exactly two
            // underscore-separated parts; for example, 12_40.rws gives id 12 and count 40.
            string[] lines = Path.GetFileNameWithoutExtension(elementStreamFileName).Split(myChars);
            if (lines.Length != 2)
            {
                return;
            }

            int nElemId = -1;
            int nElemCount = -1;
            try
            {
                nElemId = Convert.ToInt32(lines[0]);
                nElemCount = Convert.ToInt32(lines[1]);
            }
            catch (Exception)
            {
                return;
            }

            // Negative ids or counts are dropped, so mLatestElementStreamNum rises from -1 only
            // through valid ids.
            if (nElemId < 0 || nElemCount < 0)
            {
                return;
            }

            if (!mElementStreamLatestVersionDict.ContainsKey(nElemId))
            {
                mElementStreamLatestVersionDict[nElemId] = new ElemStreamElementCountAndFileNamePair(nElemCount, elementStreamFileName);
                mLatestElementStreamNum = Math.Max(mLatestElementStreamNum, nElemId);
            }
            else
            {
                ElemStreamElementCountAndFileNamePair count2FilePair = mElementStreamLatestVersionDict[nElemId];
                // For the same id, the file with the smaller count wins: 12_40 then 12_30 keeps
                // 12_30 and marks 12_40; a later 12_50 is marked itself; an equal count changes
                // nothing.
                if (nElemCount < count2FilePair.ElementCount)
                {
                    mElementStreamLatestVersionDict[nElemId] = new ElemStreamElementCountAndFileNamePair(nElemCount, elementStreamFileName);
                    mElementStreamFileNamesToDelete.Add(count2FilePair.StreamFileName);
                }
                else if (nElemCount > count2FilePair.ElementCount)
                {
                    mElementStreamFileNamesToDelete.Add(elementStreamFileName);
                }
            }
        }

        /// <summary>
        /// Returns true or throws FileNotFoundException after logging; it returns false only when
        /// the dictionaries are null.
        /// </summary>
        private bool CheckSanity()
        {
            if (mNonElementStreamLatestVersionDict == null || mElementStreamLatestVersionDict == null)
            {
                return false;
            }

            // Every stream type in range must have a chosen file, except mdstPreview, whose
            // absence is only logged.
            for (ModelDataStreamType i = ModelDataStreamType.mdstGlobalData; i <= mLastModelDataStreamType; ++i)
            {
                string streamName = (new ModelDataStreamIdentifier(i)).DataName.ToLower();

                if (!mNonElementStreamLatestVersionDict.ContainsKey(streamName))
                {
                    if (i != ModelDataStreamType.mdstPreview) //Not reporting this error, apparently Revit pushes the model without the preview
                    {
                        LogUtils.LogMessage(string.Format("ModelDataVersionManager Sanity Check: stream [{0:s}] does not exist.", streamName));
                        throw new FileNotFoundException("Not found stream file.", streamName);
                    }
                    
                    LogUtils.logComment(string.Format("The model has no preview stream, which might be created by Revit API."));
                    continue;
                }

                NonElemStreamVersionAndFileNamePair version2Name = mNonElementStreamLatestVersionDict[streamName];
                // Also fails when the chosen version does not pass VersionNumber.isValid, or when
                // its file is no longer on disk.
                if (!version2Name.StreamVersion.isValid()
                    || !File.Exists(Path.Combine(mModelDataPath, version2Name.StreamFileName)))
                {
                    LogUtils.LogMessage(string.Format("ModelDataVersionManager Sanity Check: stream [{0:s}] has invliad version ({1:d},{2:d}) or nonexisting stream file {3:s}."
                                                         , streamName, version2Name.StreamVersion.Major, version2Name.StreamVersion.Minor, version2Name.StreamFileName));
                    throw new FileNotFoundException("Not found latest stream file.", streamName);
                }
            }

            // At least one element stream must exist; unlike GetLatestStreamFiles, this count
            // includes streams whose chosen count is zero.
            if (mElementStreamLatestVersionDict.Count <= 0)
            {
                LogUtils.LogMessage("ModelDataVersionManager Sanity Check: have no valid element stream.");
                throw new FileNotFoundException("Not found any element stream file.");
            }

            // Checks every chosen element stream file, including zero-count ones that
            // GetLatestStreamFiles later leaves out.
            foreach (ElemStreamElementCountAndFileNamePair count2File in mElementStreamLatestVersionDict.Values)
            {
                if (!File.Exists(Path.Combine(mModelDataPath, count2File.StreamFileName)))
                {
                    LogUtils.LogMessage(string.Format("ModelDataVersionManager Sanity Check: element stream file {0:s} does not exists.", count2File.StreamFileName));
                    throw new FileNotFoundException("Not found stream file.", count2File.StreamFileName);
                }
            }

            return true;
        }

        /// <summary>
        /// Dispose 
        /// </summary>
        public void Dispose()
        {
            // Nothing is released here; Dispose(bool) only sets _disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }
    }
}
