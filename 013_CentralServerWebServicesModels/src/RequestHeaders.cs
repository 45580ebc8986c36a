/*
 * Reads a user name, a machine name and an access token from the headers of one
 * HttpRequestMessage. Each property reads the header again on every get. When a lookup throws, it
 * logs a debug message and rethrows the same exception. GetValues throws when a header is absent,
 * so callers see a missing header as an exception, not as null.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using log4net;

namespace CentralServerWebServices.Models
{
    public class RequestHeaders
    {
        // Singleton / Threadsafe logging
        private static ILog _Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This is compared with the upper-cased Authorization value, so "Bearer abc", "bearer abc"
        /// and "BEARER abc" all match and each yields "abc".
        /// </summary>
        private static string _BearerHeader = "BEARER ";

        private HttpRequestMessage _request;

        public RequestHeaders(HttpRequestMessage request)
        {
            _request = request;
        }

        public string UserName
        {
            get
            {
                try
                {
                    return _request.Headers.GetValues("UserName").FirstOrDefault();
                }
                catch (Exception ex)
                {
                    _Log.Debug("UserName could not be located in headers", ex);
                    throw;
                }
            }
        }

        public string MachineName
        {
            get
            {
                try
                {
                    return _request.Headers.GetValues("MachineName").FirstOrDefault();
                }
                catch (Exception ex)
                {
                    _Log.Debug("MachineName could not be located in headers", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Check Token header - if not present, check Authorization header
        /// </summary>
        public string Token
        {
            get
            {
                try
                {
                    // A Token header wins over Authorization when both are present.
                    if (_request.Headers.Contains("Token"))
                    {
                        return _request.Headers.GetValues("Token").FirstOrDefault();
                    }

                    string authHeader = _request.Headers.GetValues("Authorization").FirstOrDefault();
                    if (authHeader.ToUpper().StartsWith(_BearerHeader))
                    {
                        return authHeader.Substring(_BearerHeader.Length);
                    }

                    // An Authorization header with another scheme, such as Basic, gives null
                    // instead of an exception.
                    return null;
                }
                catch (Exception ex)
                {
                    _Log.Debug("Token could not be located in headers", ex);
                    throw;
                }
            }
        }
    }
}
