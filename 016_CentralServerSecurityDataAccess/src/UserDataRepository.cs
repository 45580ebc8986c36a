/*
 * Looks up user records and decides project and folder access against a database reached through a
 * static connection string. Each method checks that string, opens its own data context, runs one
 * query, and turns any exception into a logged error plus a null or false result. The user lookups
 * match text keys without regard to case or surrounding whitespace. Project resolution walks
 * direct read-only entries, direct grants, then group entries. Folder access layers permission
 * rows so that more specific deny or allow rows override broader ones.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CentralServerSecurity.DataAccess
{
    public class UserDataRepository
    {
        /// <summary>
        /// A single logger per instance records every failure, with the method name and its
        /// arguments in the message.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared by all instances and blank until assigned. While it is null or whitespace, every
        /// method logs an error and returns null or false without touching the database.
        /// </summary>
        public static string ConnectionString = "";

        /// <summary>
        /// Trims and lower-cases both sides before comparing, so " Abc " matches a stored "abc".
        /// FirstOrDefault returns the first match when several rows share the name, and null when
        /// none do.
        /// </summary>
        public RevitUser GetRevitUser(string revitUsername)
        {
            RevitUser user;

            if (ConnectionString != null && ConnectionString.Trim().Length > 0)
            {
                try
                {
                    // Create a new data context using the conection string
                    TelsaviaDataContext context = new TelsaviaDataContext(ConnectionString);

                    // Retrieve the user
                    user = context.RevitUsers.FirstOrDefault(ru => ru.RevitUsername.Trim().ToLower() == revitUsername.Trim().ToLower());
                }
                catch (Exception ex)
                {
                    log.Error("GetRevitUser(" + revitUsername + "): Error retrieving user", ex);
                    // A query failure gives the same null as "not found", so callers cannot tell
                    // the two apart.
                    user = null;
                }
            }
            else
            {
                log.Error("GetRevitUser(" + revitUsername + "): Error retrieving connection string");
                return null;
            }

            return user;
        }

        /// <summary>
        /// Same pattern as the lookup above, but matched on a different identifier column, again
        /// taking the first of any duplicates.
        /// </summary>
        public RevitUser GetAutodeskUser(string autodeskId)
        {
            RevitUser user;

            if (ConnectionString != null && ConnectionString.Trim().Length > 0)
            {
                try
                {
                    // Create a new data context using the conection string
                    TelsaviaDataContext context = new TelsaviaDataContext(ConnectionString);

                    // Retrieve the user
                    user = context.RevitUsers.FirstOrDefault(ru => ru.AutodeskId.Trim().ToLower() == autodeskId.Trim().ToLower());
                }
                catch (Exception ex)
                {
                    log.Error("GetAutodeskUser(" + autodeskId + "): Error retrieving user", ex);
                    user = null;
                }
            }
            else
            {
                log.Error("GetAutodeskUser(" + autodeskId + "): Error retrieving connection string");
                return null;
            }

            return user;
        }

        /// <summary>
        /// SingleOrDefault throws when two rows share the email. The catch below turns that into a
        /// logged null rather than picking one.
        /// </summary>
        public RevitUser GetClarityUser(string email)
        {
            RevitUser user;

            if (ConnectionString != null && ConnectionString.Trim().Length > 0)
            {
                try
                {
                    // Create a new data context using the conection string
                    TelsaviaDataContext context = new TelsaviaDataContext(ConnectionString);

                    // Retrieve the user
                    user = context.RevitUsers.SingleOrDefault(ru => ru.Email.Trim().ToLower() == email.Trim().ToLower());
                }
                catch (Exception ex)
                {
                    log.Error("GetClarityUser(" + email + "): Error retrieving user", ex);
                    user = null;
                }
            }
            else
            {
                log.Error("GetClarityUser(" + email + "): Error retrieving connection string");
                return null;
            }

            return user;
        }

        /// <summary>
        /// Matches on the directory user id with the same trim and case folding. Duplicate ids end
        /// up as null through the catch, as in the email lookup.
        /// </summary>
        public RevitUser GetClarityActiveDirectoryUser(string userId)
        {
            RevitUser user;

            if (ConnectionString != null && ConnectionString.Trim().Length > 0)
            {
                try
                {
                    // Create a new data context using the conection string
                    TelsaviaDataContext context = new TelsaviaDataContext(ConnectionString);

                    // Retrieve the user
                    user = context.RevitUsers.SingleOrDefault(ru => ru.ActiveDirectoryUserId.Trim().ToLower() == userId.Trim().ToLower());
                }
                catch (Exception ex)
                {
                    log.Error("GetClarityActiveDirectoryUser(" + userId + "): Error retrieving user", ex);
                    user = null;
                }
            }
            else
            {
                log.Error("GetClarityActiveDirectoryUser(" + userId + "): Error retrieving connection string");
                return null;
            }

            return user;
        }

        /// <summary>
        /// Looks up the user by exact internal id and then resolves the project by name,
        /// case-insensitively. It returns the first grant found, or null when a read-only entry is
        /// reached first or nothing matches.
        /// </summary>
        public Project GetUserProject(string userId, string projectName)
        {
            if (ConnectionString != null && ConnectionString.Trim().Length > 0)
            {
                try
                {
                    // Create a new data context using the conection string
                    TelsaviaDataContext context = new TelsaviaDataContext(ConnectionString);

                    // Retrieve the user
                    var user = context.RevitUsers.SingleOrDefault(ru => ru.InternalId == userId);

                    // If user is read-only for this project, then don't return the project
                    foreach (var readOnlyUser in user.ReadOnlyUsers)
                    {
                        // A direct read-only entry wins over every grant, direct or by group,
                        // because it is checked before any of them.
                        if (projectName.Trim().ToLower() == readOnlyUser.Project.Name.Trim().ToLower())
                        {
                            return null;
                        }
                    }

                    // Check if this user has the project in their list of projects
                    foreach (var userProject in user.ProjectRevitUsers)
                    {
                        // Direct project membership is checked before any group membership is
                        // considered.
                        if (projectName.Trim().ToLower() == userProject.Project.Name.Trim().ToLower())
                        {
                            return userProject.Project;
                        }
                    }

                    // Check if this user is part of any user groups
                    foreach (var userGroup in user.UserGroupRevitUsers.Select(ugru => ugru.UserGroup))
                    {
                        // If user is read-only for this project (via group), then don't return the project
                        foreach (var readOnlyUser in userGroup.ReadOnlyUserGroups.Select(ugp => ugp.Project))
                        {
                            // Inside each group, read-only is tested before that group's grants. A
                            // grant from an earlier group in the sequence still returns before a
                            // later group's read-only entry is seen.
                            if (projectName.Trim().ToLower() == readOnlyUser.Name.Trim().ToLower())
                            {
                                return null;
                            }
                        }
                        foreach (var userGroupProject in userGroup.UserGroupProjects.Select(ugp => ugp.Project))
                        {
                            if (projectName.Trim().ToLower() == userGroupProject.Name.Trim().ToLower())
                            {
                                return userGroupProject;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Also reached when no user has the given id, because user is then null and
                    // the first loop throws.
                    log.Error("GetUserProject(" + userId + ", " + projectName + "): Error checking user path accessibility", ex);
                }

                // Reached both after an exception and when no rule named the project.
                return null;
            }
            else
            {
                log.Error("GetUserProject(" + userId + ", " + projectName + "): Error retrieving connection string");
                return null;
            }
        }

        /// <summary>
        /// Returns whether the user may open a folder in a project. With no matching permission
        /// rows the answer is true; with any failure it is false.
        /// </summary>
        public bool UserCanAccessFolder(int userId, int projectId, string folderPath)
        {
            if (ConnectionString != null && ConnectionString.Trim().Length > 0)
            {
                try
                {
                    // Create a new data context using the conection string
                    TelsaviaDataContext context = new TelsaviaDataContext(ConnectionString);

                    // Get the user groups that the user is a part of
                    List<int> userGroups = context.UserGroupRevitUsers.Where(ugru => ugru.RevitUserId == userId).Select(ugru => ugru.UserGroupId).ToList();

                    // Find all folder permissions that match the user, one of their user groups or everybody and match the request's project ID and folder path
                    List<FolderPermission> folderPermissions = context.FolderPermissions.Where(
                        fp => fp.ProjectId == projectId &&
                        fp.RelativePath.Trim().ToLower() == folderPath.Trim().ToLower()).ToList();
                    // The database query narrows rows by project and path. This in-memory pass
                    // then keeps only rows for this user, for one of the user's groups, or for
                    // everyone (both ids null).
                    folderPermissions = folderPermissions.Where(fp => (fp.GroupId != null && userGroups.Contains((int)fp.GroupId)) ||
                        (fp.RevitUserId != null && fp.RevitUserId == userId) || (fp.RevitUserId == null && fp.GroupId == null)).ToList();

                    // Assume that the user has access to this folder
                    bool userHasAccess = true;

                    // Check all folder permissions
                    if (folderPermissions.Count > 0)
                    {
                        // The checks run from least to most specific, and each later match
                        // overrides earlier ones: everyone-deny, group-allow, group-deny,
                        // user-allow, user-deny. Example: a group allow and a user deny give
                        // false; a group deny and a user allow give true; a lone everyone-allow
                        // leaves the default true.
                        if (folderPermissions.Where(fp => fp.GroupId == null && fp.RevitUserId == null && fp.AllowAccess == false).Count() > 0)
                        {
                            userHasAccess = false;
                        }

                        if (folderPermissions.Where(fp => fp.GroupId != null && fp.AllowAccess == true).Count() > 0)
                        {
                            userHasAccess = true;
                        }

                        // A deny from any one of the user's groups beats an allow from another
                        // group, since this check runs after the group-allow check.
                        if (folderPermissions.Where(fp => fp.GroupId != null && fp.AllowAccess == false).Count() > 0)
                        {
                            userHasAccess = false;
                        }

                        if (folderPermissions.Where(fp => fp.RevitUserId != null && fp.AllowAccess == true).Count() > 0)
                        {
                            userHasAccess = true;
                        }

                        // A user-specific deny is checked last, so it overrides every other row.
                        if (folderPermissions.Where(fp => fp.RevitUserId != null && fp.AllowAccess == false).Count() > 0)
                        {
                            userHasAccess = false;
                        }

                        return userHasAccess;
                    }

                    return userHasAccess;
                }
                catch (Exception ex)
                {
                    log.Error("UserCanAccessFolder(" + userId + ", " + projectId + ", " + folderPath + "): Error checking user path accessibility", ex);
                }

                // Errors deny access. The method never defaults to true after an exception.
                return false;
            }
            else
            {
                log.Error("UserCanAccessFolder(" + userId + ", " + projectId + ", " + folderPath + "): Error retrieving connection string");
                // A missing connection string also denies access instead of assuming the default
                // true.
                return false;
            }
        }
    }
}
