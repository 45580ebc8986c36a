/*
 * Maps a stored user to a REST user. Each of the user's role records becomes a UserRoleModel,
 * chosen by matching the role's type text. The parameterless constructor gives an empty
 * GlobalRoles list, and the other constructor replaces that list with the mapped roles.
 */
using AdministratorConsole.Core.Models.DB;
using System.Collections.Generic;
using System.Linq;

namespace CentralServerWebServices.Models.REST
{
    public enum UserRoleModel
    {
        Administrator,
        ProjectCoordinator,
        ChangeRequestEditor,
        WebEditor,
        /// <summary>
        /// Used for any role type text not listed in the switch below.
        /// </summary>
        Invalid
    }

    public class User
    {
        public string InternalId { get; set; }

        public string ExternalId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string RevitUserName { get; set; }

        public bool IsActiveDirectoryUser { get; set; }

        public List<UserRoleModel> GlobalRoles { get; set; }

        public string ActiveDirectoryUserId { get; set; }

        public bool IsDisabled { get; set; }

        public User()
        {
            GlobalRoles = new List<UserRoleModel>();
        }

        public User(RevitUser revitUser)
        {
            InternalId = revitUser.InternalId;
            ExternalId = revitUser.ExternalId;
            FirstName = revitUser.Firstname;
            LastName = revitUser.Lastname;
            Email = revitUser.Email;
            RevitUserName = revitUser.RevitUsername;
            IsActiveDirectoryUser = revitUser.ActiveDirectoryEnabled;
            ActiveDirectoryUserId = revitUser.ActiveDirectoryUserId;
            IsDisabled = revitUser.Disabled;
            // Produces one role per role record, in the same order. Duplicates are kept and
            // unknown types become Invalid, so the list is always as long as the number of
            // records.
            GlobalRoles = revitUser.RevitUserRoles.Select(rur =>
            {
                // Trim and ToLower make the match ignore surrounding spaces and letter case. For
                // example, " Project Coordinator " becomes "project coordinator" and maps to
                // ProjectCoordinator, while "ProjectCoordinator" without the space falls through
                // to Invalid.
                switch (rur.UserRole.Type.Trim().ToLower())
                {
                    case "administrator":
                        return UserRoleModel.Administrator;
                    case "project coordinator":
                        return UserRoleModel.ProjectCoordinator;
                    case "change request editor":
                        return UserRoleModel.ChangeRequestEditor;
                    case "web editor":
                        return UserRoleModel.WebEditor;
                    default:
                        return UserRoleModel.Invalid;
                }
            }).ToList();
        }
    }
}
