/*
 * Outcome of a token operation: success flag, token, and a failure category that stays
 * TokenFailureUnknown (-1) until set.
 */
namespace Clarity.IProjectMonitor
{
public class TokenResult
    {
        public TokenResult()
        {
            FailureType = eFailureType.TokenFailureUnknown;
        }

        public enum eFailureType
        {
            TokenFailureUnknown = -1,
            TokenFailureNone = 0,
            TokenRefreshMaxTimes = 1,
            TokenRefreshBadRequest = 2,
            BasicRefresh = 3,
        }
        public eFailureType FailureType { get; set; }
        public bool Success { get; set; }
        public Token Token { get; set; }
    }
}
