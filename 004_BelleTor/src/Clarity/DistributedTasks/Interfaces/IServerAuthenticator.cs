/*
 * Signs in to a host, reads the server name and security manifest, and sets up FIPS encryption
 * from the manifest.
 */
namespace Clarity.DistributedTasks.Interfaces;

using Proxies;

internal interface IServerAuthenticator
{
	WorkerProfile GetSecurityManifest(string source, string clarityProjectId);
	string GetServerName(string userName, bool secure);
	bool SetupFIPSFromServerManifest(string hostName, string userName, bool secure);
	string SignIn(HostConfig hc, bool FIPSEncryption);
	string TenantName { get; }
}
