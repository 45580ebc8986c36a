using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClarityAPI
{
    /// <summary>
    /// The REST sign-in of one Clarity server: the access token that the server hands out for a
    /// SOAP security token (SecurityService.GetRESTToken). Refit clients ask it for the bearer token.
    /// </summary>
    public class ClarityAuthProvider
    {
        public string Host { get; }
        public string UserName { get; }
        public string AccessToken { get; }
        public string RefreshToken { get; }
        public DateTime Expires { get; }

        public ClarityAuthProvider(string host, string userName, string accessToken, string refreshToken, DateTime expires)
        {
            Host = host;
            UserName = userName;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            Expires = expires;
        }

        public Task<string> GetToken(System.Net.Http.HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return Task.FromResult(AccessToken);
        }
    }
}
