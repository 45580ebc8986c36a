/*
 * Serializable result of a SAML login, holding a user id and an authentication token.
 */
namespace CentralServerWebServices.Models.SOAP
{
    [System.Serializable]
    public class SAMLAuthenticatedUser
    {
        public SAMLAuthenticatedUser() { }

        public string UserId { get; set; }

        public string AuthenticationToken { get; set; }
    }
}
