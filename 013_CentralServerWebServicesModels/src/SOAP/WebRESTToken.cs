/*
 * Holds an access token and a refresh token together with an Expires time.
 */
using System;

namespace CentralServerWebservices.Models.SOAP
{
    public class WebRESTToken
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime Expires { get; set; }
    }
}
