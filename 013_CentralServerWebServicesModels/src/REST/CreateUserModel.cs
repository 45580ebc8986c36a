/*
 * Request body for creating a user: internal and external ids, names, email, password, Revit user
 * name, Active Directory flag and id, global roles, and a disabled flag.
 */
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
    public class CreateUserModel
    {
        //Currently local significance
        public string InternalId { get; set; }

        //GUID from Central DB of external login system
        public string ExternalId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string RevitUserName { get; set; }
        public bool IsActiveDirectoryUser { get; set; }
        /// <summary>
        /// Nothing here initializes this list, so it stays null when the body leaves it out.
        /// </summary>
        public List<UserRoleModel> GlobalRoles { get; set; }
        public string ActiveDirectoryUserId { get; set; }
        public bool IsDisabled { get; set; }
    }
}
