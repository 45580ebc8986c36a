/*
 * Reads and writes string values by key on an on-premise central server's key/value store over
 * REST. The factory resolves the server name through HostConfig, and the manager sends each GET or
 * POST with a fresh service token. A read returns null for a missing key; a write expects 200 or
 * 201.
 */
using System.Net;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.Proxies;
using Clarity.Tasks.Helpers;
using RestSharp;

namespace Clarity.DistributedTasks
{
	/// <summary>Makes the key/value store of an on-premise central server (the cloud has its own).</summary>
	internal static class KeyValueStoreFactory
	{
		public static IKeyValueStore GetKeyValueStoreManager(string server)
		{
			var hc = HostConfig.GetHostConfig(server);
			// With no host config for the name, the name itself is used as the host, over a
			// connection that is not secure.
			return new KeyValueStoreManager(hc?.HostName ?? server, hc?.Secure ?? false);
		}
	}

	/// <summary>The central server's key/value store (REST/KeyValueStore/{key}).</summary>
	internal class KeyValueStoreManager : BaseServiceClient, IKeyValueStore
	{
		public KeyValueStoreManager(string server, bool secure) : base(server, secure) { }

		/// <summary>The value kept under the key; null when there is none.</summary>
		public string GetKeyValueStore(string key)
		{
			var req = new RestRequest("/REST/KeyValueStore/" + key, Method.Get);
			req.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			var response = getRESTClient().Execute<ConfigurationEntry>(req);
			// A missing key comes back as 404, so null is returned before the check, which accepts
			// only 200.
			if (response.StatusCode == HttpStatusCode.NotFound)
				return null;
			checkResponse("GetKeyValueStore", req, response, HttpStatusCode.OK);
			return response.Data?.Value;
		}

		public void SetKeyValueStore(string key, string body)
		{
			var req = new RestRequest("/REST/KeyValueStore/" + key, Method.Post);
			req.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			req.AddJsonBody(new ValueHolder { Value = body }, "application/json");
			var response = getRESTClient().Execute(req);
			// A write counts as done on either 200 or 201.
			checkResponse("SetKeyValueStore", req, response, HttpStatusCode.OK, HttpStatusCode.Created);
		}
	}
}
