namespace Clarity.SkyScraperApiProxy
{
    public partial class BIM360Publish
    {
        /// <summary>
        /// A cloud model needs a publish when it was last synced (LastUpdated) after its latest
        /// version in the cloud was made.
        /// </summary>
        private bool ModelNeedsPublish(SkyScraperApiModel m)
        {
            var tip = _contentApi.GetItemTip(m.ProjectId, m.Urn);
            var published = SkyScraperApiModel.GetLastUpdated(JSONUtils.LookupJSONValue(tip, "attributes.lastModifiedTime"), s => _log.InfoExt(s));
            var synced = SkyScraperApiModel.GetLastUpdated(m.LastUpdated, s => _log.InfoExt(s));
            return synced > published;
        }
    }
}
