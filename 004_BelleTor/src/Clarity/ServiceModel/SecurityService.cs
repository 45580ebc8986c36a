// Message contracts and client of the security service (ISecurityService in
// DistributedTasks/SecurityService/ISecurityService.cs).
namespace Clarity.DistributedTasks.SecurityService
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;

	/// <summary>
	/// The XML namespace used by the security service's wrappers and body members.
	/// </summary>
	internal static class SecurityServiceNs
	{
		internal const string Uri = "http://www.taskservices.example/Security";
	}

	/// <summary>
	/// Order fixes userId, password and machineName in that sequence inside the ClaritySignIn
	/// wrapper element.
	/// </summary>
	[MessageContract(WrapperName = "ClaritySignIn", WrapperNamespace = SecurityServiceNs.Uri, IsWrapped = true)]
	internal class ClaritySignInRequest
	{
		[MessageBodyMember(Namespace = SecurityServiceNs.Uri, Order = 0)] public string userId;
		[MessageBodyMember(Namespace = SecurityServiceNs.Uri, Order = 1)] public string password;
		[MessageBodyMember(Namespace = SecurityServiceNs.Uri, Order = 2)] public string machineName;
	}

	[MessageContract(WrapperName = "ClaritySignInResponse", WrapperNamespace = SecurityServiceNs.Uri, IsWrapped = true)]
	internal class ClaritySignInResponse
	{
		/// <summary>
		/// The reply carries the session token as one string member.
		/// </summary>
		[MessageBodyMember(Namespace = SecurityServiceNs.Uri, Order = 0)] public string ClaritySignInResult;
	}

	// The two calls below are not made by the library.
	[MessageContract(WrapperName = "AuthenticateClarityUser", WrapperNamespace = SecurityServiceNs.Uri, IsWrapped = true)]
	internal class AuthenticateClarityUserRequest { }

	/// <summary>
	/// Empty wrappers: they name their operations but carry no body members.
	/// </summary>
	[MessageContract(WrapperName = "AuthenticateClarityUserResponse", WrapperNamespace = SecurityServiceNs.Uri, IsWrapped = true)]
	internal class AuthenticateClarityUserResponse { }

	[MessageContract(WrapperName = "ResetPassword", WrapperNamespace = SecurityServiceNs.Uri, IsWrapped = true)]
	internal class ResetPasswordRequest { }

	[MessageContract(WrapperName = "ResetPasswordResponse", WrapperNamespace = SecurityServiceNs.Uri, IsWrapped = true)]
	internal class ResetPasswordResponse { }

	/// <summary>
	/// The only client in these files whose call takes no service token. ClaritySignIn is the call
	/// that returns one.
	/// </summary>
	internal class SecurityServiceClient : ClientBase<ISecurityService>
	{
		/// <summary>
		/// The binding and address come from ServiceClientFactory.CreateSecurity, which appends
		/// Security.asmx to the host.
		/// </summary>
		public SecurityServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		/// <summary>Signs the user in and returns the session token (null or empty when refused).</summary>
		public string ClaritySignIn(string userId, string password, string machineName)
			=> Channel.ClaritySignIn(new ClaritySignInRequest { userId = userId, password = password, machineName = machineName }).ClaritySignInResult;
	}
}
