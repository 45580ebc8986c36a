using System.Linq;
using Newtonsoft.Json.Linq;

namespace Clarity.SkyScraperApiProxy
{
    /// <summary>
    /// Reads one entry of a folder's contents (an item or a folder) and the item's latest version
    /// from the versions listed with it, and builds the model from them.
    /// </summary>
    public class ItemJSONParser
    {
        private JObject _item;
        private JObject _version;

        public bool IsBIM360 { get; set; }
        public bool IsFolder { get; private set; }
        public string FolderId { get; set; }
        public bool UseDetailsForModelName { get; set; }
        public string Id { get; private set; }
        public string Name { get; private set; }

        public void SetItemJSON(JObject itemJSON)
        {
            _item = itemJSON;
            Id = (string)itemJSON["id"];
            IsFolder = (string)itemJSON["type"] == "folders";
            // Folders outside BIM360 are known by their name rather than their display name.
            Name = IsFolder ? JSONUtils.LookupJSONFolderNameValue(itemJSON, !IsBIM360) : JSONUtils.LookupJSONValue(itemJSON, "attributes.displayName");
        }

        /// <summary>
        /// Keeps the version that is the item's tip: the one at detailLoc when it is, else the one
        /// found by id. Folders have none.
        /// </summary>
        public void GetLatestVersionDetails(JArray details, int detailLoc)
        {
            if (details == null || IsFolder)
            {
                return;
            }
            string tipId = (string)_item.SelectToken("relationships.tip.data.id");
            var atLoc = detailLoc >= 0 && detailLoc < details.Count ? details[detailLoc] as JObject : null;
            _version = atLoc != null && (string)atLoc["id"] == tipId ? atLoc : details.OfType<JObject>().FirstOrDefault(v => (string)v["id"] == tipId);
        }

        /// <summary>
        /// The model of the item in its latest version, or null for a folder or an item whose
        /// version was not found.
        /// </summary>
        public SkyScraperApiModel GetModel(string projectId)
        {
            if (IsFolder || _version == null)
            {
                return null;
            }
            string name = UseDetailsForModelName ? JSONUtils.LookupJSONValue(_version, "attributes.name") : Name;
            var builder = BIM360ModelBuilder.GetBuilder(projectId, Id, Id, name);
            builder.SetFolderDetails(FolderId, "");
            builder.SetVersionDates(JSONUtils.LookupJSONValueNum(_version, "attributes.versionNumber"),
                date(_version.SelectToken("attributes.createTime")), date(_version.SelectToken("attributes.lastModifiedTime")));
            builder.SetSize(JSONUtils.LookupJSONValueNum(_version, "attributes.storageSize", 0, false));
            builder.SetGuids(JSONUtils.LookupJSONValue(_version, "attributes.extension.data.modelGuid", false),
                JSONUtils.LookupJSONValue(_version, "attributes.extension.data.projectGuid", false));
            // Uploaded files are plain Revit files; cloud models keep the model's default type.
            builder.SetMimeType(JSONUtils.LookupJSONValue(_version, "attributes.extension.type", false).EndsWith(":File") ? "application/vnd.autodesk.revit" : null);
            string storage = JSONUtils.LookupJSONValue(_version, "relationships.storage.meta.link.href", false);
            if (storage != "")
            {
                builder.SetStorage(storage.FormatStorageLocation());
            }
            return new BIM360ModelCreator(builder).GetModel();
        }

        private static string date(JToken token)
        {
            return token?.Type == JTokenType.Date ? ((System.DateTime)token).ToString("o") : (string)token;
        }
    }
}
