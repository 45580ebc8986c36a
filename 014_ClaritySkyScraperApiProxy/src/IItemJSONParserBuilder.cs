/*
 * Fluent builder contract: each setter returns the builder for chaining, and GetParser yields the
 * configured ItemJSONParser.
 */
using Newtonsoft.Json.Linq;

namespace Clarity.SkyScraperApiProxy
{
    public interface IItemJSONParserBuilder
    {
        IItemJSONParserBuilder SetFolderId(string folderId);
        IItemJSONParserBuilder SetVersionDetails(JArray details, int detailLoc);
        ItemJSONParser GetParser();
        IItemJSONParserBuilder SetUseDetailsForModelName(bool useDetailsForModelName);
    }
}
