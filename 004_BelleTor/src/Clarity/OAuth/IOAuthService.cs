/*
 * Declares an auth token, a manager that saves, loads and refreshes tokens, and the result those
 * calls return. The result carries a success flag, the token and a failure type, so callers can
 * check the outcome before using the token.
 */
using System;

namespace Clarity.OAuth
{
    internal interface IAuthToken {
        DateTime ExpireDate { get; }
        bool IsExpired { get; }
        bool IsValid { get; }
        string RefreshToken { get; }
        string Alias { get; }
        bool Invalid { get; }
        string AccessToken { get; }
        string PrintableRefreshToken { get; }
        string Additional { get; }
    }

    /// <summary>
    /// Internal OAuth Service API spec
    /// </summary>
    internal interface IAuthTokenManager {

        IAuthResult SaveAuthToken(IAuthToken t);
        IAuthResult GetAuthToken();
        /// <summary>
        /// Takes the current token, and the new token comes back inside the returned result.
        /// </summary>
        IAuthResult RefreshAuthToken(IAuthToken currentToken);

        /// <summary>
        /// if true, we should attempt web based authentication
        /// </summary>
        bool GenerateTokenThroughWeb { get; }

        string PrintableInfo { get; }

        bool IsPrimary { get; }

        /// <summary>
        /// Retry count and wait time are only exposed as values here, and callers decide how to
        /// apply them.
        /// </summary>
        int NumberOfRetries { get; }
        int WaitTimeInSeconds { get; }
        int TokenIdentifier { get; }
    }

    internal interface IAuthResult {

        /// <summary>
        /// Status
        /// </summary>
        bool Success { get; }
        bool IsValid();
        IAuthToken Token { get; }
        /// <summary>
        /// Uses the failure type nested in TokenRequestResult, so results share that type's failure
        /// kinds.
        /// </summary>
        TokenRequestResult.eFailureType FailureType { get; }
    }

}
