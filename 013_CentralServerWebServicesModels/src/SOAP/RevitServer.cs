using System.Collections.Generic;
using System.Net;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Details of an accessable RevitServer.
    /// </summary>
    [System.Serializable()]
    public class RevitServer
    {
        private string name;
        private string ipAddress;
        private string clarityVersion;
        private List<RevitServerVersion> serverVersions;

        /// <summary>
        /// Fields start as empty strings and an empty list so a new instance never returns null
        /// from its getters.
        /// </summary>
        public RevitServer()
        {
            name = "";
            ipAddress = "";
            clarityVersion = "";
            serverVersions = new List<RevitServerVersion>();
        }

        /// <summary>
        /// Resolves Name through DNS and stores the addresses it finds as one comma separated
        /// string in IpAddress. Only addresses that split into four dot separated parts are kept,
        /// which drops IPv6 ones. Throws if the name cannot be resolved.
        /// </summary>
        public void GetIPAddress()
        {
            List<string> ipAddresses = new List<string>();

            foreach (IPAddress address in Dns.GetHostEntry(name).AddressList)
            {
                if (address.ToString().Split(new char[] { '.' }).Length == 4)
                {
                    ipAddresses.Add(address.ToString());
                }
            }

            // With no matching address this stores an empty string.
            ipAddress = string.Join(",", ipAddresses);
        }

        /// <summary>
        /// Name of server.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// IP Address of server.
        /// </summary>
        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        /// <summary>
        /// Republic version running on server.
        /// </summary>
        public string ClarityVersion
        {
            get { return clarityVersion; }
            set { clarityVersion = value; }
        }

        /// <summary>
        /// List of Revit Server Versions supported by the Revit Server.
        /// </summary>
        public List<RevitServerVersion> ServerVersions
        {
            get { return serverVersions; }
            set { serverVersions = value; }
        }
    }
}
