namespace ClaritySOAP.ClarityAdminService {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    // The client sees these under the AdminService proxy's namespace; the server's models hold the
    // same shapes (CentralServerWebServices.Models.SOAP), but the XML serializer refuses a subclass
    // that keeps the base type's XML name, so they are declared here.

    [XmlType(Namespace="http://www.Clarity.com/AdminService")]
    public class ClarityServiceHeader {
        public string UserName { get; set; }
        public string Token { get; set; }
        public string MachineName { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/AdminService")]
    public class CentralServerManifest {
        public string LicenseType { get; set; }
        public string ClarityVersion { get; set; }
        public string ServerName { get; set; }
        public string AuthorizationCode { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/AdminService")]
    public class WebUser {
        public int Id { get; set; }
        public string InternalId { get; set; }
        public string ExternalId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string RevitUserName { get; set; }
        public bool IsActiveDirectoryUser { get; set; }
        public List<WebUserRole> GlobalRoles { get; set; } = new List<WebUserRole>();
        public string ActiveDirectoryUserId { get; set; }
        public bool IsDisabled { get; set; }
    }
}
