/*
 * Authenticates against the Clarity server and reads the settings a worker needs from it.
 * SetupFIPSFromServerManifest reads the admin manifest's license type to choose FIPS mode. SignIn
 * takes a FIPS flag, such as that result, and sets the mode before encrypting the password for the
 * security client's sign-in call. GetServerName reads the same manifest. GetSecurityManifest
 * fetches a WorkerProfile over REST through a five-minute, process-wide cache and returns a copy
 * whose password has been decrypted.
 */
using Clarity.DistributedTasks.AdminService;
using Clarity.DistributedTasks.Helpers;
using Clarity.DistributedTasks.SecurityService;
using Clarity.DistributedTasks.TaskConfigHelpers;
using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.Management;
using IServerAuthenticator = Clarity.DistributedTasks.Interfaces.IServerAuthenticator;
using System.Text.Json;
using RestSharp;
using Clarity.DistributedTasks.Proxies;
using System.Net;
using System.Runtime.Caching;

namespace Clarity.DistributedTasks;

/// <summary>
/// Manages sign-in, server manifest lookups and retrieval of the
/// security profiles from the Clarity server.
/// </summary>
internal class ClaritySecurityClient : BaseServiceClient, IServerAuthenticator
{
    private SecurityServiceClient _client = null;
    /// <summary>
    /// Holds the token from the last successful SignIn.
    /// </summary>
    private string _token = null;

    public string TenantName => "";

    /// <summary>
    /// Creates the security client for the given server
    /// </summary>
    public ClaritySecurityClient(string server, bool secure) : base(server, secure)
    {
        _server = server;
        // The security client used by SignIn; the manifest lookups build their own admin client on
        // each call.
        _client = ServiceClientFactory.CreateSecurity(server, secure);
    }

    /// <summary>
    /// Call to determine if we need to TransmitKeys as FIPS or not
    /// </summary>
    /// <param name="server">Server Name for Clarity Server</param>
    /// <param name="userName">User Name to use in logging in</param>
    /// <param name="secure">SSL connection or not</param>
    public bool SetupFIPSFromServerManifest(string server, string userName, bool secure = false)
    {
        //default to false
        bool FIPSEncryption = false;

        try
        {
            // The manifest is requested with an empty token, so this works before sign-in.
            var adminClient = ServiceClientFactory.CreateAdmin(server, secure);
            var param = new AdminRequestHeader()
            {
                UserName = userName,
                MachineName = Environment.MachineName,
                Token = String.Empty
            };

            var manifest = adminClient.GetCentralServerManifest(param);
            if (manifest == null)
                throw new ApplicationException("The Clarity Server did not return a manifest!");

            // The match is case-insensitive and can fall anywhere in the license type, e.g.
            // "Enterprise-Fips" turns FIPS on.
            if (manifest.LicenseType.ToUpper().Contains("FIPS"))
                FIPSEncryption = true;
            else
                FIPSEncryption = false;
        }

        catch (Exception e)
        {
            // Any failure, including a missing manifest or license type, falls back to non-FIPS
            // instead of throwing.
            log($"Unable to read FIPS setting from manifest for server: {server}. Default=False.", e);
            FIPSEncryption = false;
        }

        return (FIPSEncryption == true) ? true : false;
    }

    /// <summary>
    /// Sign in a user and return the encrypted token
    /// </summary>
    public string SignIn(HostConfig hc, bool FIPSEncryption)
    {
        // which encryption to use
        CryptoHelper.SetForceFIPS(FIPSEncryption);

        // Send to the server to sign the user in
        var keyTransmit = CryptoHelper.Encrypt(hc.Password, KEYTRANSMIT, true, false);
        // The password was encrypted with KEYTRANSMIT under the FIPS mode set just before; an
        // empty or null token from the server is treated as rejected credentials.
        _token = _client.ClaritySignIn(hc.UserName, keyTransmit, Environment.MachineName);

        if (string.IsNullOrEmpty(_token))
            throw new UnauthorizedAccessException("The username/password provided were not accepted by Clarity!");

        return _token;
    }

    /// <summary>
    /// Strips a leading "ENCRYPTED::" marker, matched without regard to case, then decrypts the
    /// rest with the same key SignIn uses, e.g. "encrypted::abc" is decrypted as "abc".
    /// </summary>
    public static string Decrypt(string value)
    {
        string ENCRYPTED_PREFIX = "ENCRYPTED::";
        if (value.ToUpper().StartsWith(ENCRYPTED_PREFIX) == true)
        {
            value = value.Substring(ENCRYPTED_PREFIX.Length);  // remove it
        }
        return CryptoHelper.Decrypt(value, KEYTRANSMIT, true, false);
    }

    public string GetServerName(string userName, bool secure = true)
    {
        try
        {
            // Unlike SetupFIPSFromServerManifest, this uses the server given to the constructor
            // and defaults to a secure connection.
            var adminClient = ServiceClientFactory.CreateAdmin(_server, secure);
            var param = new AdminRequestHeader()
            {
                UserName = userName,
                MachineName = Environment.MachineName,
                Token = String.Empty
            };

            var manifest = adminClient.GetCentralServerManifest(param);
            if (manifest == null)
                throw new ApplicationException("The Clarity Server did not return a manifest!");

            return manifest.ServerName;
        }
        
        catch (Exception e)
        {
            log($"Unable to read ServerName setting from manifest for server: {_server}.", e);
        }

        // An empty string means the manifest could not be read; the error is only logged.
        return "";
    }


    /// <summary>
    /// Retrieve the Clarity SecurityManifest from the Clarity server. This is a wrapper around
    /// the Web Service Call. 
    /// </summary>
    public WorkerProfile GetSecurityManifest(string source, string projectId)
    {
        // Checked before the cache lookup, so a missing project id always throws.
        if (string.IsNullOrEmpty(projectId))
            throw new ApplicationException("No valid Clarity project id found on the task!");

        // The cache key is built per source and project, so each pair is fetched from the server
        // at most once while its entry lives.
        var from_cache = getFromCache(source, projectId, () =>
        {
            var restClient = getRESTClient();

            var request = new RestRequest("/REST/SecurityManifest", Method.Get);
            request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
            request.AddQueryParameter("source", source, encode: true);
            request.AddQueryParameter("machineName", Environment.MachineName, encode: true);
            request.AddQueryParameter("projectId", projectId, encode: true);

            var response = restClient.Execute<WorkerProfile>(request);
            checkResponse(nameof(GetSecurityManifest), request, response, HttpStatusCode.OK);
            return response.Data;
        });

        if (from_cache != null)
        {
            // The decrypted password is set on a new WorkerProfile, so the cached entry keeps the
            // value as received from the server.
            var clone = new WorkerProfile(from_cache);
            if (!string.IsNullOrEmpty(from_cache.Password))
            {
                clone.Password = ValueDecryptor.DecryptValue(clone.Password, null);
                if (string.IsNullOrEmpty(clone.Password))
                {
                    // A stored password that decrypts to empty is treated as an error rather than
                    // returned blank.
                    throw new ApplicationException("Unable to decrypt password for security context " + from_cache.Name);
                }
            }
            return clone;
        }
        // Reached when the server returned no profile; that null result is not cached.
        return null;
    }

    private WorkerProfile getFromCache(string source, string projectId, Func<WorkerProfile> func)
    {
        // MemoryCache.Default is shared by the whole process, so every instance sees the same
        // entries.
        var cache = MemoryCache.Default;
        var cacheKey = $"SecurityManifest-{source}-{projectId}";

        // A miss, or an entry of another type under this key, runs the fetch.
        if (cache.Get(cacheKey) is not WorkerProfile manifest)
        {
            manifest = func();

            var cacheExpiration = new CacheItemPolicy
            {
                AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(5)
            };

            // A null result is not stored, so the next call fetches again; Add leaves any existing
            // entry for the same key in place.
            if (manifest != null)
                cache.Add(new CacheItem(cacheKey, manifest), cacheExpiration);
        }

        return manifest;
    }

    private static string KEYTRANSMIT = "<KEYTRANSMIT_PLACEHOLDER>";

}
