namespace Clarity.DistributedTasks.OAuthService;

using System.CodeDom.Compiler;
using global::System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Xml.Serialization;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.taskvendor.example/OAuthService", ConfigurationName = "OAuthService.OAuthSoap")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
internal interface IOAuthService
{
	[OperationContract(Action = "http://www.taskvendor.example/OAuthService/GetOAuthToken", ReplyAction = "*")]
	GetOAuthTokenResponse GetOAuthToken(GetOAuthTokenRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/OAuthService/GetOAuthTokenForProject", ReplyAction = "*")]
	GetOAuthTokenForProjectResponse GetOAuthTokenForProject(GetOAuthTokenForProjectRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/OAuthService/RefreshOAuthToken", ReplyAction = "*")]
	RefreshOAuthTokenResponse RefreshOAuthToken(RefreshOAuthTokenRequest request);

	[OperationContract(Action = "http://www.taskvendor.example/OAuthService/RefreshOAuthTokenForProject", ReplyAction = "*")]
	RefreshOAuthTokenForProjectResponse RefreshOAuthTokenForProject(RefreshOAuthTokenForProjectRequest request);
}
