using System.Collections.Generic;
using System.Net;
using Clarity.DistributedTasks.Interfaces;
using Clarity.Tasks.Helpers;
using RestSharp;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// The settings that a project keeps for one kind of plug-in, from the central server
	/// (GET /REST/Project/{projectId}/settings?projectType=).
	/// </summary>
	internal class ProjectPluginSettingsManager : BaseServiceClient, IProjectSettingsProvider
	{
		public ProjectPluginSettingsManager(string serverName)
			: this(HostConfig.GetHostConfig(serverName), serverName) { }

		private ProjectPluginSettingsManager(HostConfig hc, string serverName)
			: base(hc?.HostName ?? serverName, hc?.Secure ?? false) { }

		/// <summary>The settings by name; empty when the project keeps none.</summary>
		public Dictionary<string, string> GetProjectSettings(string projectType, string projectId)
		{
			var request = new RestRequest("/REST/Project/" + projectId + "/settings", Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.AddQueryParameter("projectType", projectType);
			var response = getRESTClient().Execute<Dictionary<string, string>>(request);
			if (response.StatusCode == HttpStatusCode.NotFound)
				return new Dictionary<string, string>();
			checkResponse(nameof(GetProjectSettings), request, response, HttpStatusCode.OK);
			return response.Data ?? new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// The attribute mapping (the XML that AttributeMappingReader reads) that the central server
	/// keeps for a destination of uploaded files (GET /REST/MetadataMapping?destination=).
	/// </summary>
	internal class MetadataMapping : BaseServiceClient, IMetadataMapper
	{
		public MetadataMapping(string server, bool secure) : base(server, secure) { }

		/// <summary>The mapping; null when the destination has none.</summary>
		public string GetMetadataMapping(string destination)
		{
			var request = new RestRequest("/REST/MetadataMapping", Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.AddQueryParameter("destination", destination);
			var response = getRESTClient().Execute(request);
			if (response.StatusCode == HttpStatusCode.NotFound)
				return null;
			checkResponse(nameof(GetMetadataMapping), request, response, HttpStatusCode.OK);
			return response.Content;
		}
	}
}
