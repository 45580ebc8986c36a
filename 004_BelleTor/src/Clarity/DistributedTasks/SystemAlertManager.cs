/*
 * Sends and clears system alerts on the central server over REST, and each request carries a
 * freshly generated service token. Instances come only from the two factory methods. One of them
 * resolves the host and SSL setting from the HostConfig for a server name, and the other takes
 * both directly.
 */
using Clarity.Tasks.Helpers;
using log4net;
using RestSharp;
using System;
using System.Net;
using System.Reflection;

namespace Clarity.DistributedTasks;

// Helper for handling Clarity System Alert messages
public class SystemAlertManager : BaseServiceClient
{
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private SystemAlertManager(string server, bool secure) : base(server, secure)
    {
    }

    public static SystemAlertManager GetSystemAlertManager(string serverName)
    {
        // HostConfig lookup messages are written to this class's log; a missing config throws
        // instead of returning null.
        var hostConfig = HostConfig.GetHostConfig(serverName, m => _log.Info(m));
        if (hostConfig != null)
            return new SystemAlertManager(hostConfig.HostName, hostConfig.Secure);
        throw new SystemException(string.Format("Unable to find HostConfig using Server Name {0} to create SystemAlertManager.", serverName));
    }

    public static SystemAlertManager GetSystemAlertManager(string serverName, bool secure)
    {
        return new SystemAlertManager(serverName, secure);
    }

    /// <summary>
    /// Add an alert for the SystemAlert Service on the primary central server
    /// </summary>
    public bool AddSystemAlert(SystemAlert alert)
    {
        var restClient = getRESTClient();
        var request = new RestRequest("/REST/SystemAlerts/Send", Method.Post);
        request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
        request.RequestFormat = DataFormat.Json;
        request.AddJsonBody(alert, "application/json");

        var response = restClient.Execute(request);
        // Both 200 and 201 are passed as acceptable statuses, and true is returned once
        // checkResponse returns.
        checkResponse("AddSystemAlert", request, response, HttpStatusCode.OK, HttpStatusCode.Created);
        return true;
    }

    /// <summary>
    /// Clear System Alert for the SystemAlert Service on the primary central server
    /// </summary>
    public bool ClearSystemAlert(ClearedAlertDetails clearedDetails)
    {
        // Clearing is skipped for the server name CLARITYCLOUD, compared without regard to case,
        // and reported as success.
        if (_server.ToUpper() == "CLARITYCLOUD")
        {
            _log.Info("NOTE: We are not yet doing System Alerts on ClarityCloud...");
            return true;
        }

        var restClient = getRESTClient();
        var request = new RestRequest("/REST/SystemAlerts/Clear", Method.Put);
        request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
        request.RequestFormat = DataFormat.Json;
        request.AddJsonBody(clearedDetails, "application/json");

        var response = restClient.Execute(request);
        // Only 200 is passed as an acceptable status here.
        checkResponse(nameof(ClearSystemAlert), request, response, HttpStatusCode.OK);

        _log.Info($"Sent task server alert to host. Result: {response.StatusCode}");

        return true;
    }
}
