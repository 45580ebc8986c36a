/*
 * Assembles one SkyScraperApiModel step by step. GetBuilder creates a builder, validates and
 * stores the four identifying fields, and returns it through the IBIM360ModelBuilder interface.
 * Callers then fill folder, GUID, size, storage, MIME type and version dates with the setters and
 * read the result with GetBIM360Model. Every setter writes into the single _model instance the
 * builder holds, so a later call overwrites an earlier value and each GetBIM360Model call returns
 * that same object.
 */
namespace Clarity.SkyScraperApiProxy
{
    public class BIM360ModelBuilder : IBIM360ModelBuilder
    {
        /// <summary>
        /// Starts with the model's own defaults, empty strings and the default MIME type, so fields
        /// that are never set read as empty rather than null.
        /// </summary>
        private SkyScraperApiModel _model = new SkyScraperApiModel();

        public SkyScraperApiModel GetBIM360Model()
        {
            return _model;
        }

        /// <summary>
        /// Private, so the identifying fields can only be set through GetBuilder. A null or empty
        /// argument throws ArgumentException before any field of _model is assigned.
        /// </summary>
        private void SetModel(string pId, string mId, string mUrn, string nm)
        {
            if (string.IsNullOrEmpty(pId))
            {
                throw new System.ArgumentException("Invalid project id input");
            }

            if (string.IsNullOrEmpty(mId))
            {
                throw new System.ArgumentException("Invalid model id input");
            }

            if (string.IsNullOrEmpty(mUrn))
            {
                throw new System.ArgumentException("Invalid model urn input");
            }

            if (string.IsNullOrEmpty(nm))
            {
                throw new System.ArgumentException("Invalid model name input");
            }

            _model.ProjectId = pId;
            _model.Id = mId;
            _model.Urn = mUrn;
            _model.Name = nm;
        }

        public void SetFolderDetails(string folderId, string fullFolderPath)
        {
            _model.FolderId = folderId;
            _model.FolderPath = fullFolderPath;
        }

        public void SetGuids(string mGuid, string pGuid)
        {
            _model.Guid = mGuid;
            _model.ProjectGuid = pGuid;
        }

        public void SetSize(string s)
        {
            _model.Size = s;
        }

        public void SetStorage(string stg)
        {
            _model.StorageLocation = stg;
        }

        public void SetMimeType(string mType)
        {
            // Null or empty falls back to the same default MIME type the model constructor sets,
            // so this call can never blank the field.
            _model.MimeType = (string.IsNullOrEmpty(mType) ? "application/vnd.autodesk.r360" : mType);
        }

        public static IBIM360ModelBuilder GetBuilder(string projectId, string Id, string Urn, string Name)
        {
            var builder = new BIM360ModelBuilder();

            builder.SetModel(projectId, Id, Urn, Name);

            return builder;
        }

        public void SetVersionDates(string mVersion, string mCreated, string mLastUpdated)
        {
            _model.Version = mVersion;
            _model.Created = mCreated;
            _model.LastUpdated = mLastUpdated;
        }
    }
}
