/*
 * Login result with access and refresh tokens and an expiry held as a string.
 */
namespace CentralServerWebServices.Models.REST
{
    public class AuthenticationResponse
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string expires { get; set; }
    }
}
