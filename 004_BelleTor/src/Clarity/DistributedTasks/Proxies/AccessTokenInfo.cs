/*
 * Holds an access token and its expiry, built either from a token string with an optional date or
 * from an OAuthToken. The refresh token, authenticator and extra data come from that OAuthToken
 * and read as empty strings when none was given.
 */
using Clarity.DistributedTasks.OAuthService;
using System;

namespace Clarity.DistributedTasks.Proxies;

internal class AccessTokenInfo
{
    private OAuthToken _token;

    private DateTime? _expiresIn;

    private string _accessToken = string.Empty;

    public AccessTokenInfo(string accessToken, DateTime? expireDate)
    {
        _accessToken = accessToken;
        _expiresIn = expireDate;
    }

    internal AccessTokenInfo(OAuthToken o)
    {
        _token = o;
        _accessToken = _token.AccessToken;
        _expiresIn = _token.ExpireDate;
    }

    public string AccessToken => _accessToken;

    public string RefreshToken => _token?.RefreshToken ?? "";

    public DateTime ExpireDate
    {
        get
        {
            // With no expiry known, each read returns a new time 30 days after the current UTC
            // time, so the value moves forward between calls.
            if (!_expiresIn.HasValue)
            {
                return DateTime.UtcNow + TimeSpan.FromDays(30.0);
            }
            return _expiresIn.Value;
        }
    }

    public string AuthenticatedBy => _token?.AuthenticatedBy ?? "";

    public string Additional => _token?.Additional ?? "";
}
