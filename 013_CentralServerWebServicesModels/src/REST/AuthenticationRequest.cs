/*
 * Login request body with OAuth client credentials, a user name and two password fields, Password
 * and PasswordEncrypted.
 */
namespace CentralServerWebServices.Models.REST
{
    public class AuthenticationRequest
    {
        // OAuth stuff 99% required
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        public string PasswordEncrypted { get; set; }
    }
}
