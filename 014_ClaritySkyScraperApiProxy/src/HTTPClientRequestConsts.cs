/*
 * Groups fixed values for the HTTP request layer: retry counts, the connection limit, timeouts,
 * the 429 status code, a page size and a JSON content type.
 */
using System;

namespace Clarity.SkyScraperApiProxy
{
    internal static class HTTPClientRequestConsts
    {
        public const int MAX_REFRESH_RETRY = 2;
        public const int DEFAULT_CONNECTION_LIMIT = Int32.MaxValue;
        public const int defaultRetryInSeconds = 15;
        public const int defaultTimeout = 100000;
        public const int secondTryTimeout = 300000; // 5 minutes!
        public const int HTTPStatusCode429 = 429;
        public const int PageLimitForPagination = 200;

        internal const string JsonContentType = "application/vnd.api+json";
    }
}
