/*
 * Fetches and refreshes OAuth tokens by type, either globally or for one project.
 */
namespace Clarity.DistributedTasks.Interfaces;

using Proxies;

internal interface IOAuthTokenProvider
{
	AccessTokenInfo GetOAuthToken(string oAuthType);
	AccessTokenInfo GetOAuthTokenForProject(string projectId, string oAuthType);
	bool RefreshOAuthToken(string oAuthType);
	bool RefreshOAuthTokenForProject(string projectId, string oAuthType);
}
