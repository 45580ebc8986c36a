/*
 * Holds an access token and its optional expiry as received from the cloud, and
 * convertToOAuthToken copies both into the same-named type in the Proxies namespace.
 */
using System;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.ClarityCloud.Models;
using System.Security;
using RestSharp;
using Newtonsoft.Json;
using Clarity.DistributedTasks.Proxies;
using Newtonsoft.Json.Converters;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks.ClarityCloud.Models
{
    internal class AccessTokenInfo
    {
        /// <summary>
        /// Starts as an empty string, so the copy never receives null unless a setter assigns it.
        /// </summary>
        public string AccessToken { get; set; } = string.Empty;
        public DateTime? ExpireDate { get; set; }

        internal Clarity.DistributedTasks.Proxies.AccessTokenInfo convertToOAuthToken()
        {
            return new Clarity.DistributedTasks.Proxies.AccessTokenInfo(AccessToken, ExpireDate);
        }
    }
}
