/*
 * Builds database entities in memory and checks the web models mapped from them: a launchable task
 * parameter's default, a user's global roles, and a project's type and office. No server or
 * database is involved.
 */
using System.Linq;
using AdministratorConsole.Core.Models.DB;
using CentralServerSecurity.DataAccess;
using CentralServerWebServices.Models;
using CentralServerWebServices.Models.REST;
using Xunit;

namespace Clarity.Tests.CentralServer
{
    /// <summary>The central server models' mappings from the database entities (one Project and RevitUser class, 016's).</summary>
    public class ModelMappingTests
    {
        [Fact]
        public void LaunchableTaskParameter_TakesTheFirstNonEmptySavedValue()
        {
            var input = new TaskScheduleInputParameter { Name = "Sheets", ParameterDefault = "all" };
            var schedule = new TaskSchedule();
            // The first saved value is empty and is skipped, so "A101" wins over the later "A102"
            // and over the declared default "all".
            schedule.TaskScheduleParameters.Add(new TaskScheduleParameter { Name = "Sheets", Value = "" });
            schedule.TaskScheduleParameters.Add(new TaskScheduleParameter { Name = "Sheets", Value = "A101" });
            schedule.TaskScheduleParameters.Add(new TaskScheduleParameter { Name = "Sheets", Value = "A102" });
            Assert.Equal("A101", new LaunchableTaskParameterModel(input, schedule).ParameterDefault);
        }

        [Fact]
        public void User_MapsRoleTexts_UnknownToInvalid()
        {
            var user = new RevitUser { RevitUsername = "jdoe" };
            foreach (string role in new[] { "  Web Editor ", "ADMINISTRATOR", "Auditor" })
                new RevitUserRole { RevitUser = user, UserRole = new UserRole { Type = role } };
            // Padding and case are ignored, so "  Web Editor " gives WebEditor and "ADMINISTRATOR"
            // gives Administrator, while the unknown "Auditor" gives Invalid; the order is kept.
            Assert.Equal(new[] { UserRoleModel.WebEditor, UserRoleModel.Administrator, UserRoleModel.Invalid }, new User(user).GlobalRoles.ToArray());
        }

        [Fact]
        public void ClarityProject_ReportsRevitServerTypes_AndTheOfficeName()
        {
            // A numeric version such as "2024" and a non-numeric one such as "remote" both give
            // RevitServer; of the cases here only "BIM360" gives BIM360.
            var numeric = new Project { Name = "P", RevitServerVersion = "2024", Office = new Office { Name = "Main Office" } };
            var other = new Project { Name = "Q", RevitServerVersion = "BIM360" };
            Assert.Equal("RevitServer", new ClarityProject(numeric).ProjectType);
            Assert.Equal("Main Office", new ClarityProject(numeric).Office);
            Assert.Equal("RevitServer", new ClarityProject(new Project { Name = "R", RevitServerVersion = "remote" }).ProjectType);
            Assert.Equal("BIM360", new ClarityProject(other).ProjectType);
            // A project with no Office maps to a null office name.
            Assert.Null(new ClarityProject(other).Office);
        }
    }
}
