/*
 * Builds the compact JSON:API request body for a command that acts on a single item, given as its
 * URN.
 */
using Newtonsoft.Json.Linq;

namespace Clarity.SkyScraperApiProxy
{
    internal static class CreateJSONHelper
    {
        /// <summary>
        /// The JSON:API body of a project command acting on one item.
        /// </summary>
        internal static string CreateCommandJSON(string command, string urn)
        {
            // Formatting.None writes the body on one line, and the item is the only entry of the
            // resources data array.
            return new JObject
            {
                ["jsonapi"] = new JObject { ["version"] = "1.0" },
                ["data"] = new JObject
                {
                    ["type"] = "commands",
                    ["attributes"] = new JObject { ["extension"] = new JObject { ["type"] = command, ["version"] = "1.0.0" } },
                    ["relationships"] = new JObject
                    {
                        ["resources"] = new JObject { ["data"] = new JArray(new JObject { ["type"] = "items", ["id"] = urn }) }
                    }
                }
            }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
