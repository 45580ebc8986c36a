/*
 * Serializable description of a central server: license type, product version, server name and an
 * authorization code. The parameterless constructor is for serializers.
 */
namespace CentralServerWebServices.Models.SOAP
{
    [System.Serializable()]
    public class CentralServerManifest
    {
        public string LicenseType { get; set; }

        public string ClarityVersion { get; set; }

        public string ServerName { get; set; }

        public string AuthorizationCode { get; set; }

        public CentralServerManifest()
        {
        }
    }
}
