using System;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// OAuth token. Used both for requests and responses.
    /// </summary>
    [System.Serializable()]
    public class WebOAuthToken
    {
        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public WebOAuthToken()
        {
        }

        /// <summary>
        /// Initialize a new OAuth token.
        /// </summary>
        /// <param name="at">Access token.</param>
        /// <param name="rt">Refresh token.</param>
        /// <param name="ab">Method of authentication.</param>
        /// <param name="ex">Expire date.</param>
        public WebOAuthToken(string at, string rt, string ab, DateTime ex)
        {
            AccessToken = at;
            RefreshToken = rt;
            AuthenticatedBy = ab;
            // This overload sets Additional to empty rather than leaving it null.
            Additional = string.Empty;
            ExpireDate = ex;
        }

        /// <summary>
        /// Initialize a new OAuth token.
        /// </summary>
        /// <param name="at">Access token.</param>
        /// <param name="rt">Refresh token.</param>
        /// <param name="ab">Method of authentication.</param>
        /// <param name="additional">Optional parameter.</param>
        /// <param name="ex">Expire date.</param>
        public WebOAuthToken(string at, string rt, string ab, string additional, DateTime ex)
        {
            // Same as the four-argument overload but with an explicit Additional value, which may
            // be null.
            AccessToken = at;
            RefreshToken = rt;
            Additional = additional;
            AuthenticatedBy = ab;
            ExpireDate = ex;
        }

        /// <summary>
        /// JWT access token.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// JWT refresh token.
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Type of additional data included.
        /// </summary>
        public string Additional { get; set; }

        /// <summary>
        /// When does the token expire.
        /// </summary>
        public DateTime ExpireDate { get; set; }

        /// <summary>
        /// Type of authentication method used to generate token. 
        /// </summary>
        public string AuthenticatedBy { get; set; }
    }
}
