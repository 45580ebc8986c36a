/*
 * Exception raised for API failures. Its message can be plain text, text plus selected values from
 * a JSON array, or text formatted from a REST response by HTTPClientRequest.FormatResponseShort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Clarity.SkyScraperApiProxy
{
    [Serializable]
    class ForgeApiException : ApplicationException
    {
        public ForgeApiException()
        {
        }

        public ForgeApiException(string message) : base(message)
        {
        }

        public ForgeApiException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ForgeApiException(string message, JArray jsonArray, string propName) : base(jSONMessage(message, jsonArray, propName))
        {
        }

        public ForgeApiException(string message, IRestResponse resp) : base(HTTPClientRequest.FormatResponseShort(message, resp))
        {
        }

        private static string jSONMessage(string message, JArray jsonArray, string propName)
        {
            // Only object children are read. Example: [{"id":"a"},{"id":"b"}] with propName "id"
            // gives the message, a newline, then "Values :a,b".
            IEnumerable<JToken> vals = jsonArray.Children<JObject>().Select(x => x[propName]);
            return string.Format("{0}{1}Values :{2}", message, Environment.NewLine, string.Join(",", vals.ToList()));
        }

        /// <summary>
        /// Deserialization constructor, which a [Serializable] exception needs to be rebuilt from
        /// serialized data.
        /// </summary>
        protected ForgeApiException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
