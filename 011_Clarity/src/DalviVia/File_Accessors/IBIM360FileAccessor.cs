/*
 * Operations a BIM 360 file accessor offers: publishing and publish status, folder lookup, and
 * model upload, copy and delete. It also offers cache reset.
 */
using System.Collections.Generic;

namespace DalviVia.File_Accessors
{
public interface IBIM360FileAccessor
    {
        bool PublishModel(PublishData pData);
        bool PublishAllModels(PublishData pData);

        bool IsPublishFinished(PublishData pData);

        bool GetTopFolders(IDictionary<string, string> topFolders);

        bool GetFolder(string folder, ref string folderId);

        bool UploadModel(UploadData uData);

        bool CopyModel(CopyData cData);

        bool DeleteModel(string modelId, string modelName);

        void ResetCache(bool model, bool project);
    }
}
