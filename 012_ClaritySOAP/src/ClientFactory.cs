/*
 * Turns a host string and an SSL flag into WCF clients for three of the central server's services.
 * Each public Create method pairs a new binding with a new endpoint address, both derived from the
 * same flag, and returns a new client that the caller owns and must close or abort.
 * CreateTaskServiceHeader fills the TaskService namespace's header type from a user name, a token
 * and this machine's name.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ClaritySOAP.ClarityAdminService;
using ClaritySOAP.SecurityService;
using ClaritySOAP.TaskService;

namespace ClaritySOAP
{
    /// <summary>
    /// Builds the central server's SOAP clients from a host name (optionally with ":port") and the
    /// SSL flag: http(s)://host/CentralServerWebServices/&lt;Service&gt;.asmx over BasicHttpBinding.
    /// </summary>
    public static class ClientFactory
    {
        public const string ServicesRoot = "/CentralServerWebServices/";

        public static AdminServiceSoapClient CreateClarityAdmin(string host, bool ssl)
        {
            return new AdminServiceSoapClient(CreateBinding(ssl), CreateAddress(host, ssl, "AdminService.asmx"));
        }

        public static SecuritySoapClient CreateSecurity(string host, bool ssl)
        {
            return new SecuritySoapClient(CreateBinding(ssl), CreateAddress(host, ssl, "Security.asmx"));
        }

        public static TaskServiceSoapClient CreateTask(string host, bool ssl)
        {
            return new TaskServiceSoapClient(CreateBinding(ssl), CreateAddress(host, ssl, "TaskService.asmx"));
        }

        public static ClaritySOAP.TaskService.ClarityServiceHeader CreateTaskServiceHeader(string userName, string token)
        {
            // MachineName is read from the calling process's environment each time, so the caller
            // cannot override it.
            return new ClaritySOAP.TaskService.ClarityServiceHeader() { UserName = userName, Token = token, MachineName = Environment.MachineName };
        }

        private static Binding CreateBinding(bool ssl)
        {
            // Transport mode makes WCF require an https address, and CreateAddress derives its
            // scheme from the same flag, so the two always match. int.MaxValue lifts the default
            // 64 KB reply limit, and a send may take five minutes instead of the default one.
            return new BasicHttpBinding(ssl ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(5)
            };
        }

        private static EndpointAddress CreateAddress(string host, bool ssl, string service)
        {
            // host is inserted verbatim, so a "name:port" value keeps its port and nothing is
            // trimmed or escaped.
            return new EndpointAddress("http" + (ssl ? "s" : "") + "://" + host + ServicesRoot + service);
        }
    }
}
