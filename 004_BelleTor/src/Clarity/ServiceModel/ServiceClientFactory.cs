/*
 * Builds each SOAP client of the central server from a host string and a secure flag. Every Create
 * method pairs a fresh binding from CreateBinding with an endpoint from CreateEndpoint that
 * carries that service's .asmx name. The helpers keep no state, so each call returns a new client
 * with its own binding.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Clarity.DistributedTasks.AdminService;
using Clarity.DistributedTasks.ChangeRequestService;
using Clarity.DistributedTasks.ContentService;
using Clarity.DistributedTasks.DataSheetService;
using Clarity.DistributedTasks.OAuthService;
using Clarity.DistributedTasks.ProjectService;
using Clarity.DistributedTasks.SecurityService;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks.Helpers
{
	/// <summary>
	/// Creates the SOAP clients of the central server's web services. Each service answers at
	/// http(s)://{host}/CentralServerWebServices/{service}.asmx, where {host} may carry a port.
	/// </summary>
	internal static class ServiceClientFactory
	{
		/// <summary>
		/// The fixed path segment placed between the host and the service file in every endpoint
		/// address.
		/// </summary>
		internal const string ServicesRoot = "CentralServerWebServices";

		public static TaskServiceClient CreateTasks(string host, bool secure)
			=> new TaskServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "TaskService"));

		public static AdminServiceClient CreateAdmin(string host, bool secure)
			=> new AdminServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "AdminService"));

		public static ProjectServiceClient CreateProject(string host, bool secure)
			=> new ProjectServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "ProjectServices"));

		public static SecurityServiceClient CreateSecurity(string host, bool secure)
			=> new SecurityServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "Security"));

		public static OAuthServiceClient CreateOAuth(string host, bool secure)
			=> new OAuthServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "OAuthService"));

		/// <summary>
		/// The service names are the .asmx file names, and several differ from the client names,
		/// such as ChangeRequests and DatasheetServices. A misspelling compiles and only shows up
		/// when a call fails.
		/// </summary>
		public static ChangeRequestClient CreateChangeRequest(string host, bool secure)
			=> new ChangeRequestClient(CreateBinding(secure), CreateEndpoint(host, secure, "ChangeRequests"));

		public static ContentServiceClient CreateContent(string host, bool secure)
			=> new ContentServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "ContentService"));

		public static DataSheetServiceClient CreateDataSheet(string host, bool secure)
			=> new DataSheetServiceClient(CreateBinding(secure), CreateEndpoint(host, secure, "DatasheetServices"));

		internal static EndpointAddress CreateEndpoint(string host, bool secure, string service)
			=> new EndpointAddress($"http{(secure ? "s" : "")}://{host}/{ServicesRoot}/{service}.asmx");

		/// <summary>
		/// SOAP 1.1 over HTTP(S). Whole files travel in UploadFile, so the message and array
		/// limits are raised to the largest the binding takes.
		/// </summary>
		internal static Binding CreateBinding(bool secure)
		{
			// Transport mode gives HTTPS with no message-level security, and None gives plain
			// HTTP. Both must follow the same flag that CreateEndpoint uses to pick the scheme, or
			// the binding and the address disagree.
			var binding = new BasicHttpBinding(secure ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
			{
				MaxReceivedMessageSize = int.MaxValue,
				MaxBufferSize = int.MaxValue,
				SendTimeout = TimeSpan.FromMinutes(15),
				ReceiveTimeout = TimeSpan.FromMinutes(15),
			};
			// MaxReceivedMessageSize alone does not let large payloads through. The reader quotas
			// separately cap array and string lengths inside the XML, so a large byte array would
			// still be refused without these lines.
			binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
			binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
			// Allows XML nesting up to 64 levels, twice the reader-quota default of 32.
			binding.ReaderQuotas.MaxDepth = 64;
			return binding;
		}
	}
}
