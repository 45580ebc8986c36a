namespace Clarity.SkyScraperApiProxy
{
    /// <summary>
    /// Steps that fill a SkyScraperApiModel; BIM360ModelBuilder.GetBuilder sets the required fields.
    /// </summary>
    public interface IBIM360ModelBuilder
    {
        SkyScraperApiModel GetBIM360Model();
        void SetFolderDetails(string folderId, string fullFolderPath);
        void SetGuids(string mGuid, string pGuid);
        void SetSize(string s);
        void SetStorage(string stg);
        void SetMimeType(string mType);
        void SetVersionDates(string mVersion, string mCreated, string mLastUpdated);
    }
}
