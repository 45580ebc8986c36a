/*
 * Calls the SOAP services through ClientFactory clients against the shared fixture server: the
 * manifest, sign-in and its refusals, user updates, SAML lookups and task-service model lookups.
 * The admin and task services each have their own ClarityServiceHeader type, hence the two
 * aliases. Calls made after a sign-in pass its token in the header; forged tokens are refused with
 * a FaultException.
 */
using System;
using System.Linq;
using System.ServiceModel;
using ClaritySOAP;
using Xunit;
using AdminHeader = ClaritySOAP.ClarityAdminService.ClarityServiceHeader;
using TaskHeader = ClaritySOAP.TaskService.ClarityServiceHeader;

namespace Clarity.Tests.CentralServer
{
    /// <summary>The SOAP calls that the add-in makes (ClientFactory, as CoreController calls it), against the stand-in.</summary>
    public class SoapClientTests : IClassFixture<CentralServerFixture>
    {
        private readonly CentralServerFixture _server;

        public SoapClientTests(CentralServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void SignIn_ReadsManifest_IssuesToken_AndChecksVersion()
        {
            var admin = ClientFactory.CreateClarityAdmin(_server.Host, false);
            // The manifest is read before any sign-in, with an empty token.
            var manifest = admin.GetCentralServerManifest(new AdminHeader { UserName = "jdoe", MachineName = "PC1", Token = string.Empty });
            Assert.Equal("WORKSHARE", manifest.LicenseType);
            Assert.Equal("21.2.0", manifest.ClarityVersion);

            string token = ClientFactory.CreateSecurity(_server.Host, false).ClaritySignIn("jdoe", "secret", "PC1");
            Assert.False(string.IsNullOrEmpty(token));

            // The update made with the signed-in token shows at once in the server's stored user.
            Assert.True(admin.UpdateUser(new AdminHeader { UserName = "jdoe", MachineName = "PC1", Token = token },
                new ClaritySOAP.ClarityAdminService.WebUser { RevitUserName = "autodesk-jdoe" }));
            Assert.Equal("autodesk-jdoe", _server.Server.State.FindUser("jdoe").RevitUserName);
            Assert.Equal("1.0.0.0", admin.GetMinimumClientVersion());
        }

        /// <summary>
        /// Each refusal is a FaultException; upper-casing the message makes the match ignore case.
        /// </summary>
        [Theory]
        [InlineData("jdoe", "wrong", "THE PASSWORD YOU PROVIDED")]
        [InlineData("nobody", "secret", "UNABLE TO LOCATE")]
        [InlineData("olduser", "secret", "THE SPECIFIED USER ACCOUNT IS DISABLED")]
        public void SignIn_Refusals_CarryTheMessagesTheAddInMatches(string user, string password, string expected)
        {
            var ex = Assert.ThrowsAny<FaultException>(() => ClientFactory.CreateSecurity(_server.Host, false).ClaritySignIn(user, password, "PC1"));
            Assert.Contains(expected, ex.Message.ToUpper());
        }

        [Fact]
        public void UpdateUser_WithoutAValidToken_IsRefused()
        {
            var admin = ClientFactory.CreateClarityAdmin(_server.Host, false);
            // A forged token with no machine name is refused.
            Assert.ThrowsAny<FaultException>(() => admin.UpdateUser(new AdminHeader { UserName = "jdoe", Token = "forged" },
                new ClaritySOAP.ClarityAdminService.WebUser { RevitUserName = "x" }));
        }

        [Fact]
        public void SamlLookup_GivesAUsableTokenOnce()
        {
            var security = ClientFactory.CreateSecurity(_server.Host, false);
            // An unknown request id gives null, not a fault.
            Assert.Null(security.GetSAMLResponse("unknown-request", "PC1"));
            var user = security.GetSAMLResponse("sso-request-1", "PC1");
            Assert.Equal("jdoe", user.UserId);
            // The token from the SAML response is accepted by the task service.
            Assert.True(ClientFactory.CreateTask(_server.Host, false).DoesModelExistInProject(
                ClientFactory.CreateTaskServiceHeader(user.UserId, user.AuthenticationToken), "RSN://127.0.0.1/Hospital/Hospital_ARCH.rvt"));
            // A second lookup of the same request id gives null, so each response can be used
            // once.
            Assert.Null(security.GetSAMLResponse("sso-request-1", "PC1"));
        }

        [Fact]
        public void TaskService_AnswersModelLookups_ForASignedInUser()
        {
            string token = ClientFactory.CreateSecurity(_server.Host, false).ClaritySignIn("jdoe", "secret", "PC1");
            var task = ClientFactory.CreateTask(_server.Host, false);
            var header = ClientFactory.CreateTaskServiceHeader("jdoe", token);
            const string model = "rsn://127.0.0.1/Hospital/Hospital_MEP.rvt";

            Assert.True(task.DoesModelExistInProject(header, model));
            Assert.False(task.DoesModelExistInProject(header, "RSN://127.0.0.1/Other/Unknown.rvt"));
            Assert.Equal("0f8fad5b-d9cb-469f-a165-70867728950e", task.GetModelProject(header, model));
            // The schedules call takes a hand-built TaskHeader with a machine name instead of the
            // factory header.
            var schedules = task.GetProjectModelTaskSchedules(new TaskHeader { UserName = "jdoe", Token = token, MachineName = "PC1" }, model);
            // Both schedules of the project are returned in this order, and the first is
            // file-scoped.
            Assert.Equal(new[] { "Export PDF sheets", "Nightly backup" }, schedules.Select(s => s.Name).ToArray());
            Assert.True(schedules[0].FileScoped);

            Assert.ThrowsAny<FaultException>(() => task.DoesModelExistInProject(ClientFactory.CreateTaskServiceHeader("jdoe", "forged"), model));
        }
    }
}
