// Data type, message contracts and client of the OAuth service (IOAuthService in
// DistributedTasks/OAuthService/IOAuthService.cs).
namespace Clarity.DistributedTasks.OAuthService
{
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using System.ServiceModel.Channels;

	/// <summary>
	/// The XML namespace shared by the data contract, every message wrapper and every body member
	/// in this file. Changing it changes the wire format of each OAuth call.
	/// </summary>
	internal static class OAuthServiceNs
	{
		internal const string Uri = "http://www.taskvendor.example/OAuthService";
	}

	/// <summary>A cloud-storage token that the central server keeps for a user or a project.</summary>
	[DataContract(Namespace = OAuthServiceNs.Uri)]
	internal class OAuthToken
	{
		/// <summary>
		/// No Order is set on these members, so the DataContractSerializer writes them
		/// alphabetically: AccessToken, Additional, AuthenticatedBy, ExpireDate, RefreshToken.
		/// Their order in the source therefore has no effect on the XML.
		/// </summary>
		[DataMember] public string AccessToken { get; set; }
		[DataMember] public string RefreshToken { get; set; }
		[DataMember] public string Additional { get; set; }
		[DataMember] public DateTime ExpireDate { get; set; }
		[DataMember] public string AuthenticatedBy { get; set; }
	}

	/// <summary>
	/// In a wrapped message contract, WrapperName is the element that encloses the SOAP body, and
	/// Order fixes the sequence of its children. Here serviceToken is written before oAuthType.
	/// </summary>
	[MessageContract(WrapperName = "GetOAuthToken", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class GetOAuthTokenRequest
	{
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public string serviceToken;
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 1)] public string oAuthType;
	}

	[MessageContract(WrapperName = "GetOAuthTokenResponse", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class GetOAuthTokenResponse
	{
		/// <summary>
		/// The reply holds its result in this single member. OAuthServiceClient unwraps it and
		/// returns only this field.
		/// </summary>
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public OAuthToken GetOAuthTokenResult;
	}

	/// <summary>
	/// The per-project variant puts projectId between the token and the OAuth type, as Order 0 to 2
	/// sets out.
	/// </summary>
	[MessageContract(WrapperName = "GetOAuthTokenForProject", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class GetOAuthTokenForProjectRequest
	{
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public string serviceToken;
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 1)] public string projectId;
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 2)] public string oAuthType;
	}

	[MessageContract(WrapperName = "GetOAuthTokenForProjectResponse", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class GetOAuthTokenForProjectResponse
	{
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public OAuthToken GetOAuthTokenForProjectResult;
	}

	[MessageContract(WrapperName = "RefreshOAuthToken", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class RefreshOAuthTokenRequest
	{
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public string serviceToken;
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 1)] public string oAuthType;
	}

	[MessageContract(WrapperName = "RefreshOAuthTokenResponse", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class RefreshOAuthTokenResponse
	{
		/// <summary>
		/// The bool reply member, which RefreshOAuthToken returns unchanged.
		/// </summary>
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public bool RefreshOAuthTokenResult;
	}

	[MessageContract(WrapperName = "RefreshOAuthTokenForProject", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class RefreshOAuthTokenForProjectRequest
	{
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public string serviceToken;
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 1)] public string projectId;
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 2)] public string oAuthType;
	}

	/// <summary>
	/// Same shape as the other replies: one body member, named after the operation with Result
	/// appended.
	/// </summary>
	[MessageContract(WrapperName = "RefreshOAuthTokenForProjectResponse", WrapperNamespace = OAuthServiceNs.Uri, IsWrapped = true)]
	internal class RefreshOAuthTokenForProjectResponse
	{
		[MessageBodyMember(Namespace = OAuthServiceNs.Uri, Order = 0)] public bool RefreshOAuthTokenForProjectResult;
	}

	/// <summary>
	/// Does not implement IOAuthService. Each method builds a request wrapper from its plain
	/// arguments, sends it through Channel, and returns only the single result member of the reply
	/// wrapper.
	/// </summary>
	internal class OAuthServiceClient : ClientBase<IOAuthService>
	{
		public OAuthServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		public OAuthToken GetOAuthToken(string serviceToken, string oAuthType)
			=> Channel.GetOAuthToken(new GetOAuthTokenRequest { serviceToken = serviceToken, oAuthType = oAuthType }).GetOAuthTokenResult;

		/// <summary>
		/// The arguments go into the wrapper in the same order the contract's Order values give
		/// them on the wire: token, project, OAuth type.
		/// </summary>
		public OAuthToken GetOAuthTokenForProject(string serviceToken, string projectId, string oAuthType)
			=> Channel.GetOAuthTokenForProject(new GetOAuthTokenForProjectRequest { serviceToken = serviceToken, projectId = projectId, oAuthType = oAuthType }).GetOAuthTokenForProjectResult;

		public bool RefreshOAuthToken(string serviceToken, string oAuthType)
			=> Channel.RefreshOAuthToken(new RefreshOAuthTokenRequest { serviceToken = serviceToken, oAuthType = oAuthType }).RefreshOAuthTokenResult;

		/// <summary>
		/// Same pattern as RefreshOAuthToken with projectId added. The bool result is passed back
		/// as received.
		/// </summary>
		public bool RefreshOAuthTokenForProject(string serviceToken, string projectId, string oAuthType)
			=> Channel.RefreshOAuthTokenForProject(new RefreshOAuthTokenForProjectRequest { serviceToken = serviceToken, projectId = projectId, oAuthType = oAuthType }).RefreshOAuthTokenForProjectResult;
	}
}
