/*
 * Reads the latest file of one non-element model data stream: the constructor rejects the
 * element-stream type and keeps an identifier and data format version, and the lookup asks a
 * version manager for the latest stream files under a folder, returning the entry keyed by the
 * identifier's DataName.
 */
using System;
using System.Collections.Generic;

using RVTReader.RVT;

namespace Clarity.ModelStorage
{
    public abstract class ModelNonElementStreamBase
    {
        protected ModelDataStreamIdentifier m_ModelDataStreamIdentifier;
        protected DataFormatVersion m_DataFormatVersion;

        protected ModelNonElementStreamBase(DataFormatVersion dataFormatVersion, ModelDataStreamType streamType)
        {
            if (streamType == ModelDataStreamType.mdstElementStream)
            {
                throw new ArgumentException("stream type should not be element stream!");
            }
            m_ModelDataStreamIdentifier = new ModelDataStreamIdentifier(streamType);
            m_DataFormatVersion = dataFormatVersion;
        }

        protected virtual string getLastestStreamFileFromModelDataFolder(string modelDataFolderPath)
        {
            IDictionary<string, string> latestStreams = new Dictionary<string, string>();
            IDictionary<int, string> latestPreviews = new Dictionary<int, string>();
            using (var modelDataVersion = new Clarity.VersionManager.ModelDataVersionManager(modelDataFolderPath, m_DataFormatVersion))
            {
                if (!modelDataVersion.GetLatestStreamFiles(ref latestStreams, ref latestPreviews))
                {
                    // An empty string, not null, signals that the manager found no stream files.
                    return string.Empty;
                }

                if (!latestStreams.ContainsKey(m_ModelDataStreamIdentifier.DataName))
                {
                    // A missing key also yields an empty string, so callers get the same result
                    // for either failure.
                    return string.Empty;
                }
            }

            // The dictionary outlives the disposed manager, and the check above guarantees the key
            // exists.
            return latestStreams[m_ModelDataStreamIdentifier.DataName];
        }
    }
}
