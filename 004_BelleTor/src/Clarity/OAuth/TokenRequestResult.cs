namespace Clarity.OAuth
{
    /// <summary>
    /// Result of a token request; Success, FailureType and IsValid are set and checked separately.
    /// </summary>
    class TokenRequestResult : IAuthResult
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TokenRequestResult"/> class.
        /// </summary>
        public TokenRequestResult()
        {
            // Starts as TokenFailureUnknown until the request code records a real outcome.
            FailureType = eFailureType.TokenFailureUnknown;
        }
        #endregion

        #region Public Properties
        
        //==============Token request information ==============//
        /// <summary>
        /// Gets or sets the type of the failure.
        /// </summary>
        /// <value>
        /// The type of the failure.
        /// </value>
        public eFailureType FailureType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TokenRequestResult"/> is success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if success; otherwise, <c>false</c>.
        /// </value>
        public bool Success { get; set; }
        
        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public IAuthToken Token { get; set; }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Without a token, or with a token that has no access token, the result is invalid
            // even when Success is true.
            if (Token == null || !Token.IsValid)
                return false;

            return true;
        }

        #endregion

        public enum eFailureType
        {
            /// <summary>
            /// -1 marks "not yet known" and 0 means no failure, so any value other than 0 should be
            /// treated as an unsuccessful request.
            /// </summary>
            TokenFailureUnknown = -1,
            TokenFailureNone = 0,
            TokenRefreshMaxTimes = 1,
            TokenRefreshBadRequest = 2,
            BasicRefresh = 3,
        }
    }
}
