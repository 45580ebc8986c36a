using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Clarity.SkyScraperApiProxy
{
    /// <summary>
    /// Reads items and versions from the content routes of the cloud document API.
    /// </summary>
    public class BIM360Api
    {
        private readonly HTTPClientRequest _reqRespHelper;
        private readonly Func<string> _getAccessToken;

        public BIM360Api(HTTPClientRequest reqRespHelper, Func<string> getAccessToken)
        {
            _reqRespHelper = reqRespHelper;
            _getAccessToken = getAccessToken;
        }

        /// <summary>
        /// The latest version of an item, with dates kept as the API wrote them.
        /// </summary>
        public JObject GetItemTip(string projectId, string itemUrn)
        {
            IRestResponse response = null;
            if (!_reqRespHelper.SendGetRequest("/data/v1/projects/" + projectId + "/items/" + itemUrn + "/tip", _getAccessToken(), ref response))
            {
                throw new ForgeApiException("Unable to read the latest version of " + itemUrn + ": ", response);
            }
            var result = JsonConvert.DeserializeObject<JObject>(response.Content, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            return (JObject)result["data"];
        }
    }
}
