/*
 * Query operations a file accessor can offer: listing files into a caller-supplied list, and file
 * or folder existence checks.
 */
using System.Collections.Generic;

namespace Clarity.IProjectMonitor
{
public interface IProjectFileAccessorQuery
    {
        bool GetFiles(string directoryRoot, bool searchSubFolders, List<FileAccessorModelData> modelData);

        bool GetModelDataByName(string file, List<FileAccessorModelData> modelData);

        bool FileExists(string file);
        bool FolderExists(string folder);
    }
}
