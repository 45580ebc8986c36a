/*
 * Turns a Refit response into a status name to return or an exception that tells WebAccess whether
 * to retry. Checks run in a fixed order and the first match wins, so acceptableCodes is consulted
 * only after every earlier case.
 */
using Clarity.PathMigration.Exceptions;
using Clarity.PathMigration.Models;
using Refit;
using System.Net;

namespace Clarity.PathMigration.Helpers
{
    public static class WebHelper
    {
        public static string checkResponse<T>(ApiResponse<T> response, string endpoint, HttpStatusCode[] acceptableCodes = null)
        {
            // Success, 404, 401 and 403 all return the status name, e.g. "OK" or "NotFound",
            // instead of throwing; callers decide what a missing or forbidden resource means.
            if (response.IsSuccessStatusCode)
            {
                return response.StatusCode.ToString();
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return response.StatusCode.ToString();
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                Logger.WriteLine("Expired OAuth Token could not access project on Bim360/ACC");
                return response.StatusCode.ToString();
            }
            else if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                return response.StatusCode.ToString();
            }
            else if (response.StatusCode == (HttpStatusCode)429) //429 Too many requests - hit the rate limit
            {
                int sleep = 20;
                throw new RetryException("We are calling too often...") { DelaySeconds = sleep };
            }
            else if ((int?)response.StatusCode >= 400 && (int?)response.StatusCode <= 499)
            {
                // Any other 4xx becomes BadRequestException with the code, e.g. 400, and the
                // content as text, null when there is none.
                throw new BadRequestException((int)response.StatusCode, response.Content?.ToString());
            }
            else if (response.Error != null)
            {
                // Cast, format and missing-method inner errors point at serialization and become
                // ApplicationException, which WebAccess does not retry; any other error counts as
                // a connection failure retried after 20 seconds.
                if (response.Error.InnerException is System.InvalidCastException || response.Error.InnerException is System.FormatException || response.Error.InnerException is System.MissingMethodException)
                {
                    throw new System.ApplicationException("Developer Exception with serializing/deserializing?: " + response.Error.InnerException.Message, response.Error.InnerException);
                }
                else
                {
                    throw new RetryException("Unable to communicate with host, trying again in a while") { DelaySeconds = 20 };
                }
            }
            else if (acceptableCodes != null && System.Linq.Enumerable.Contains(acceptableCodes, response.StatusCode.GetValueOrDefault()))
            {
                return response.StatusCode.ToString();
            }
            else
            {
                // Example: endpoint "" with status 500 and content "x" gives the message "
                // (InternalServerError): x".
                string error = endpoint + " (" + response.StatusCode.ToString() + ")";
                if (response.Content != null) error += ": " + response.Content;
                throw new System.Exception(error);
            }

        }
    }
}
