using System.Collections.Generic;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Represents a Republic user.
    /// </summary>
    [System.Serializable()]
    public class WebUser
    {
        /// <summary>
        /// Fields back the properties one for one.
        /// </summary>
        private int id;
        private string internalId;
        private string externalId;
        private string firstName;
        private string lastName;
        private string email;
        private string revitUserName;
        private bool isActiveDirectoryUser;
        private string activeDirectoryUserId;
        private List<WebUserRole> globalRoles;
        private bool isDisabled;


        public WebUser()
        {
            // GlobalRoles starts as an empty list, but the setter accepts null.
            globalRoles = new List<WebUserRole>();
        }

        /// <summary>
        /// User id
        /// </summary>
        public int Id { get => id; set => id = value; }

        /// <summary>
        /// Internal identifier for the user
        /// </summary>
        public string InternalId { get => internalId; set => internalId = value; }

        /// <summary>
        /// External identifier for the user
        /// </summary>
        public string ExternalId { get => externalId; set => externalId = value; }

        /// <summary>
        /// First name
        /// </summary>
        public string FirstName { get => firstName; set => firstName = value; }

        /// <summary>
        /// Last name
        /// </summary>
        public string LastName { get => lastName; set => lastName = value; }

        /// <summary>
        /// Email address
        /// </summary>
        public string Email { get => email; set => email = value; }

        /// <summary>
        /// If user represents a revit user, this should match where file owner is stored.
        /// </summary>
        public string RevitUserName { get => revitUserName; set => revitUserName = value; }

        /// <summary>
        /// True if user maps back to active directory.
        /// </summary>
        public bool IsActiveDirectoryUser { get => isActiveDirectoryUser; set => isActiveDirectoryUser = value; }

        /// <summary>
        /// List of global roles for this user.
        /// </summary>
        public List<WebUserRole> GlobalRoles { get => globalRoles; set => globalRoles = value; }

        /// <summary>
        /// If user is AD user, this is their ID in network.
        /// </summary>
        public string ActiveDirectoryUserId { get => activeDirectoryUserId; set => activeDirectoryUserId = value; }

        /// <summary>
        /// True if user is disabled.
        /// </summary>
        public bool IsDisabled { get => isDisabled; set => isDisabled = value; }
    }
}
