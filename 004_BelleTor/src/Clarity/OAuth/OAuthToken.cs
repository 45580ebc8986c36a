using System;

namespace Clarity.OAuth
{
    // this is internal, so that in the TaskPlugin the api does not access it.  Tasks should use the IAuthResult object instead
    class OAuthToken : IAuthToken
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthToken" /> class.
        /// </summary>
        /// <param name="at">The at.</param>
        /// <param name="rt">The rt.</param>
        /// <param name="additional">The additional.</param>
        /// <param name="ed">The ed.</param>
        public OAuthToken(string at, string rt, string additional, DateTime ed)
        {
            AccessToken = at;
            RefreshToken = rt;
            ExpireDate = ed;
            Additional = additional;
            Invalid = false;
            Alias = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthToken" /> class.
        /// </summary>
        /// <param name="at">The at.</param>
        /// <param name="rt">The rt.</param>
        /// <param name="ed">The ed.</param>
        public OAuthToken(string at, string rt, DateTime ed)
        {
            AccessToken = at;
            RefreshToken = rt;
            ExpireDate = ed;
            Additional = "";
            Invalid = false;
            Alias = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthToken" /> class.
        /// </summary>
        public OAuthToken()
        {
            // ExpireDate stays DateTime.MinValue here, so IsExpired returns true until Set is
            // called.
            AccessToken = string.Empty;
            RefreshToken = string.Empty;
            Invalid = false;
        }
        #endregion

        #region Public Properties
        public string Alias { get; set; }

        /// <summary>
        /// Gets the authentication token.
        /// </summary>
        /// <value>
        /// The authentication token.
        /// </value>
        public string AccessToken { get; private set; }

        /// <summary>
        /// Gets the refresh token.
        /// </summary>
        /// <value>
        /// The refresh token.
        /// </value>
        public string RefreshToken { get; private set; }

        /// <summary>
        /// Gets the expire date.
        /// </summary>
        /// <value>
        /// The expire date.
        /// </value>
        public DateTime ExpireDate { get; private set; }

        public bool Invalid { get; set; }

        /// <summary>
        /// Shows only the first four characters; a refresh token shorter than four characters
        /// is shown as "..." alone.
        /// </summary>
        public string PrintableRefreshToken => RefreshToken == null || RefreshToken.Length < 4 ? "..." : RefreshToken.Substring(0, 4) + "...";

        /// <summary>
        /// Gets the additional.
        /// </summary>
        /// <value>
        /// The additional.
        /// </value>
        public string Additional { get; private set; }
        #endregion

        /// <summary>
        /// Prints only the alias and validity status, never the token values, e.g. "Alias : main,
        /// Status=Valid".
        /// </summary>
        public override string ToString()
        {
            string retVal = "";
            if (!string.IsNullOrEmpty(Alias))
            {
                if (!string.IsNullOrEmpty(retVal))
                    retVal += ", ";

                retVal += "Alias : " + Alias;
            }
            if (!string.IsNullOrEmpty(retVal))
                retVal += ", ";

            if (Invalid)
                retVal += "Status=Invalid";
            else
                retVal += "Status=Valid";

            return retVal;
        }


        /// <summary>
        /// Setting new values always clears the Invalid flag.
        /// </summary>
        public void Set(string authToken, string refreshToken, DateTime expireDateForToken, string alias)
        {
            AccessToken = authToken;
            RefreshToken = refreshToken;
            Alias = alias;
            ExpireDate = expireDateForToken;
            Invalid = false;

        }

        #region Public Methods

        /// <summary>
        /// Determines whether this instance is expired (ten minutes before hte full expire date).
        /// </summary>
        /// <returns><c>true</c> if this instance is expired; otherwise, <c>false</c>.</returns>
        public bool IsExpired()
        {
            // Compares against UTC now, so ExpireDate must be in UTC; tokens count as expired from
            // ten minutes before the real expiry.
            if (ExpireDate < DateTime.UtcNow.AddMinutes(10))
                return true;
            return false;
        }

        bool IAuthToken.IsExpired => IsExpired();

        /// <summary>
        /// Valid means only that an access token is present; expiry and the Invalid flag are
        /// separate checks.
        /// </summary>
        bool IAuthToken.IsValid => !string.IsNullOrEmpty(AccessToken);

        DateTime IAuthToken.ExpireDate => ExpireDate;

        bool IAuthToken.Invalid => Invalid;

        string IAuthToken.PrintableRefreshToken => PrintableRefreshToken;

        string IAuthToken.Additional => Additional;
        #endregion
    }
}
