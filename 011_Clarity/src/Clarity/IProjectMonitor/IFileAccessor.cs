using log4net;
using System;

namespace Clarity.IProjectMonitor
{
    public class Token
    {
        /// <summary>
        /// Sets Alias to an empty string and Invalid to false, so a token built here shows as valid
        /// until SetInvalid is called.
        /// </summary>
        public Token(string at, string rt, DateTime ed)
        {
            AccessToken = at;
            RefreshToken = rt;
            ExpireDate = ed;
            Invalid = false;
            Alias = "";
        }

        /// <summary>
        /// ExpireDate stays at DateTime.MinValue and Alias stays null, so CanExpire returns false
        /// and IsExpired returns true for this token.
        /// </summary>
        public Token()
        {
            AccessToken = string.Empty;
            RefreshToken = string.Empty;
            Invalid = false;
        }

        public string Alias { get; set; }

        public string AccessToken { get; private set; }

        public string RefreshToken { get; private set; }

        public DateTime ExpireDate { get; private set; }

        /// <summary>
        /// Set when the server sends back a failure after the token expiry date has passed
        /// </summary>
        public bool Invalid { get; set; }

        /// <summary>
        /// Writes only the alias and status, never the token strings, e.g. "Alias : x,
        /// Status=Valid" or "Status=Invalid".
        /// </summary>
        public override string ToString()
        {
            var s = "";
            if (!string.IsNullOrEmpty(Alias))
            {
                if (!string.IsNullOrEmpty(s)) s += ", ";
                s += $"Alias : {Alias}";
            }

            if (!string.IsNullOrEmpty(s)) s += ", ";

            if (Invalid)
            {
                s += $"Status=Invalid";
            }
            else {
                s += $"Status=Valid";
            }
            

            return s;
        }

        /// <summary>
        ///     Update both tokens together.
        /// </summary>
        /// <param name="authToken"></param>
        /// <param name="refreshToken"></param>
        /// <param name="expireDateForToken"></param>
        public void Set(string authToken, string refreshToken, DateTime expireDateForToken, string alias)
        {
            // Replacing both tokens clears Invalid, so a token marked invalid can be used again.
            AccessToken = authToken;
            RefreshToken = refreshToken;
            Alias = alias;
            ExpireDate = expireDateForToken;

            // So token is valid.
            Invalid = false;
        }

        /// <summary>
        /// Is this token valid? - Use this usually to decide of WebApiConnection is valid.
        /// </summary>
        public bool IsValid()
        {
            // Checks only AccessToken. It ignores ExpireDate and the Invalid flag, but it becomes
            // false after SetInvalid.
            return !string.IsNullOrEmpty(AccessToken);
        }

        /// <summary>
        ///     Use this when an exception is returned by a web request saying the token is invalid - even after requesting a new
        ///     one.
        ///     Watch out if you are using this, then you need to handle setting this back to validity after some kind of refresh.
        /// </summary>
        public void SetInvalid()
        {
            // Keeps RefreshToken, so a refresh is still possible after the access token is
            // withdrawn.
            Invalid = true;

            // Withdraw access token
            AccessToken = "";
        }
    }

    public static class TokenExtension
    {
        /// <summary>
        /// Can this one expire or not
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool CanExpire(this Token t)
        {
            // MinValue means no expiry date was set; only a token with no date and no refresh
            // token cannot expire.
            if (t.ExpireDate <= DateTime.MinValue && string.IsNullOrEmpty(t.RefreshToken)) return false;

            return true;
        }

        /// <summary>
        /// is the token expired already?
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsExpired(this Token t)
        {
            // Compares against UtcNow, so ExpireDate is expected in UTC.
            if (t.ExpireDate < DateTime.UtcNow)
                return true;

            else
            {
                // Ten-minute margin: expiry at 12:05 and now 11:58 leaves 7 minutes, so the token
                // counts as expired.
                if ((t.ExpireDate - DateTime.UtcNow).TotalMinutes < 10)

                    return true;

                return false;
            }

        }
    }
}
