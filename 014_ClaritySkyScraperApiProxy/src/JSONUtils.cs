/*
 * Helpers that read values from Newtonsoft JObjects by path and return them as strings. An empty
 * string stands for "not found". The lookup helper backs the numeric-default, next-link and
 * folder-name helpers, and it logs misses at info level with the whole JSON unless told not to.
 */
using log4net;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Clarity.SkyScraperApiProxy
{
    public static class JSONUtils
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Lookup a JSON value
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tokenPath"></param>
        /// <returns></returns>
        internal static string LookupJSONValue(JObject obj, string tokenPath, bool errorIfNotFound = true)
        {
            // SelectToken takes a dotted path such as "attributes.name". A string value's ToString
            // gives its raw text, while an object or array gives JSON text. A token that exists
            // with an empty value returns the same "" as a missing one.
            var jToken = obj.SelectToken(tokenPath);

            if(jToken == null) {
                if (errorIfNotFound) {
                    _log.InfoExt("Did not find expected JSON Token when looking for: " + tokenPath + " JSON: "+obj.ToString());
                }
                return string.Empty;
            }

            return jToken.ToString();
        }

        /// <summary>
        /// Lookup a numeric JSON value as a string
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tokenPath"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static string LookupJSONValueNum(JObject obj, string tokenPath, int defaultValue = 0, bool showError = true)
        {
            // The value is not parsed or checked as a number. Missing or empty text becomes the
            // default, for example "0".
            var val = LookupJSONValue(obj, tokenPath, showError);
            if (string.IsNullOrEmpty(val)) {
                return defaultValue.ToString();
            }
            return val;
        }


        /// <summary>
        /// Get Href Next
        /// </summary>
        /// <param name="nextHREFUrl"></param>
        /// <param name="responseJSON"></param>
        /// <returns></returns>
        internal static bool getHREFNext(ref string nextHREFUrl, JObject responseJSON)
        {
            // Cleared first, so the caller sees "" whenever this returns false. True needs
            // links.next.href with non-empty text, and misses there are not logged.
            nextHREFUrl = "";
            var links = (JObject)responseJSON["links"];
            if (null != links) {
                nextHREFUrl = LookupJSONValue(links, "next.href", false);
                return !string.IsNullOrEmpty(nextHREFUrl);
            }
            return false;
        }

        /// <summary>
        /// Look up a folder name
        /// If "name" doesn't exist, or has group-xxxx in it, but displayName does, use that instead
        /// </summary>
        /// <param name="folderJSON"></param>
        /// <returns></returns>
        internal static string LookupJSONFolderNameValue(JObject folderJSON, bool useNameForFolderName)
        {
            string foldName = "";
            string attrName = LookupJSONValue(folderJSON, "attributes.name");
            string attrDispName = foldName = LookupJSONValue(folderJSON, "attributes.displayName");

            // The display name is returned unless the two names differ ignoring case. When they
            // differ, the first matching rule decides. Name "group-12345" with display "Design"
            // gives "Design". Name "Arch" with display "New Folder" gives "Arch". Otherwise the
            // config flag picks the name.
            if (attrName.ToLower() != attrDispName.ToLower()) {
                var regex = new Regex("^group-[0-9]+$", RegexOptions.IgnoreCase);
                var match = regex.Match(attrName);
                if (match.Success) {
                    _log.DebugExt("Folder name: " + attrDispName + " is a group-xxxxx name format, display name: " + attrDispName + " will be used instead.");
                    return attrDispName;
                }
                else if(attrDispName.ToLower() == "new folder") {
                    _log.DebugExt("Folder name: " + foldName + " is 'new folder'.  This is not valid, display name: " + attrDispName + " will be used instead.");
                    return attrName;
                }
                else if (useNameForFolderName) {
                    _log.DebugExt("Overriding Folder display Name: " + attrDispName + " with name: " + attrName + " because of config setting.");
                    return attrName;
                }
            }
            // Reached when the names match ignoring case or no rule applies. For example, name "A"
            // with display "a" returns "a".
            return foldName;
        }
    }
}
