/*
 * Configures a single ItemJSONParser through a builder and hands it out. GetBuilder sets the
 * BIM360 flag first, then the item JSON. Callers then chain the explicit interface setters for
 * folder id, version details and model-name source. ItemJSONParserCreator only wraps a builder and
 * returns its parser.
 */
using Newtonsoft.Json.Linq;

namespace Clarity.SkyScraperApiProxy
{
    public class ItemJSONParserBuilder : IItemJSONParserBuilder
    {
        /// <summary>
        /// One parser per builder. GetParser returns this same instance every time, so setter calls
        /// made afterwards change a parser already handed out.
        /// </summary>
        private ItemJSONParser _parser = new ItemJSONParser();

        public static IItemJSONParserBuilder GetBuilder(JObject itemJSON, bool isBIM360 = false)
        {
            var builder = new ItemJSONParserBuilder();
            builder.SetIsBIM360(isBIM360);
            builder.SetItemJSON(itemJSON);
            return builder;
        }

        public ItemJSONParser GetParser()
        {
            return _parser;
        }

        public void SetIsBIM360(bool isBIM360)
        {
            _parser.IsBIM360 = isBIM360;
        }

        public void SetItemJSON(JObject itemJson)
        {
            if (null == itemJson) {
                throw new System.ArgumentException("Invalid item json input");
            }
            _parser.SetItemJSON(itemJson);
        }

        /// <summary>
        /// Explicitly implemented, so it is reachable only through IItemJSONParserBuilder. It
        /// returns the builder so calls can be chained.
        /// </summary>
        IItemJSONParserBuilder IItemJSONParserBuilder.SetFolderId(string id)
        {
            if(string.IsNullOrEmpty(id)) {
                throw new System.ArgumentException("Invalid folderId input");
            }
            _parser.FolderId = id;
            return this;
        }

        IItemJSONParserBuilder IItemJSONParserBuilder.SetVersionDetails(JArray details, int detailLoc)
        {
            // Null details are accepted only when the parser's IsFolder is already true, so the
            // item JSON should be set before this call.
            if(null == details && !_parser.IsFolder) {
                throw new System.ArgumentException("Invalid version details input");
            }
            _parser.GetLatestVersionDetails(details, detailLoc);
            return this;
        }

        IItemJSONParserBuilder IItemJSONParserBuilder.SetUseDetailsForModelName(bool useDetailsForModelName)
        {
            _parser.UseDetailsForModelName = useDetailsForModelName;
            return this;
        }
    }

    public class ItemJSONParserCreator
    {
        private IItemJSONParserBuilder _builder;

        public ItemJSONParserCreator(IItemJSONParserBuilder b)
        {
            _builder = b;
        }

        public ItemJSONParser GetParser()
        {
            return _builder.GetParser();
        }
    }
}
