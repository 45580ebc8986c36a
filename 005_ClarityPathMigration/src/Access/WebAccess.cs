/*
 * Wraps calls on a Refit client for a remote REST API in a retry loop. Each method blocks on the
 * call's task, passes the response to WebHelper.checkResponse, and returns the content or, for
 * folder lookups, the content with the status name. checkResponse throws RetryException for rate
 * limiting and unknown transport errors; these are caught here and followed by a sleep and a new
 * attempt. Every other exception passes through unchanged.
 */
using Clarity.PathMigration.Exceptions;
using Clarity.PathMigration.Helpers;
using System;
using Microsoft.EntityFrameworkCore;
using Clarity.PathMigration.Models;
using Microsoft.Data.SqlClient;
using Refit;
using Clarity.PathMigration.Interfaces;

namespace Clarity.PathMigration.Access
{
    public class WebAccess
    {
        /// <summary>
        /// One public static client, built by Refit from the interface for the base address, is
        /// shared by every method.
        /// </summary>
        public static Interfaces.IAutodeskApi autodeskApi = RestService.For<Interfaces.IAutodeskApi>("https://developer.api.autodesk.com");
        /// <summary>
        /// Counts failed attempts, not retries: with 6, a call is tried at most six times and
        /// sleeps five times, e.g. 5 × 20 s = 100 s of waiting at the usual delay, before the sixth
        /// RetryException is rethrown.
        /// </summary>
        static int _MaxRetryCount = 6;

        /// <summary>
        /// Returns the content and drops the status name, so a 404, 401 or 403, which checkResponse
        /// lets through, returns whatever content the response carries instead of throwing.
        /// </summary>
        public static TopFolder GetTopFolders(string hubId, string projectId, string token)
        {
            int retryCount = 0;
            while (true) //try again logic driven by exception only
            {
                try
                {
                    // .Result blocks until the call finishes; checkResponse then throws
                    // synchronously, so its RetryException reaches the catch below directly.
                    var response = autodeskApi.GetTopFolders(hubId, projectId, token).Result;
                    WebHelper.checkResponse(response, "");
                    return response.Content;
                }
                catch (RetryException retryex)
                {
                    //It's possible that we are calling too fast or Autodesk is having some problems
                    retryCount++;
                    if (retryCount >= _MaxRetryCount)
                    {
                        Logger.WriteLine($"***RateLimit Exception: Hit the maximum retry count: {_MaxRetryCount}. Throwing.");
                        throw;
                    }
                    // WebHelper sets DelaySeconds to 20; zero or less also falls back to 20
                    // seconds, and Thread.Sleep blocks the calling thread for that long.
                    int sleep = (retryex.DelaySeconds > 0) ? retryex.DelaySeconds : 20;
                    Logger.WriteLine($"***Rate Limit exception. Sleeping for {sleep} sec before a retry");
                    System.Threading.Thread.Sleep(sleep * 1000);
                    continue;
                }
                catch
                {
                    // Any other exception, including BadRequestException, is rethrown with its
                    // stack intact and without retry.
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the folder with the status name from checkResponse, such as "OK" or "NotFound",
        /// so a caller can tell a missing folder from a found one.
        /// </summary>
        public static Tuple<Folder, string> GetFolder(string projectId, string folderId, string token)
        {
            int retryCount = 0;
            while (true) //try again logic driven by exception only
            {
                try
                {
                    var response = autodeskApi.GetFolder(projectId, folderId, token).Result;
                    var error = WebHelper.checkResponse(response, "");
                    Tuple<Folder, string> ret = Tuple.Create(response.Content, error);
                    return ret;
                }
                catch (RetryException retryex)
                {
                    //It's possible that we are calling too fast or Autodesk is having some problems
                    retryCount++;
                    if (retryCount >= _MaxRetryCount)
                    {
                        Logger.WriteLine($"***RateLimit Exception: Hit the maximum retry count: {_MaxRetryCount}. Throwing.");
                        throw;
                    }
                    int sleep = (retryex.DelaySeconds > 0) ? retryex.DelaySeconds : 20;
                    Logger.WriteLine($"***Rate Limit exception. Sleeping for {sleep} sec before a retry");
                    System.Threading.Thread.Sleep(sleep * 1000);
                    continue;
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same as GetFolder, but asks for the parent of the given folder.
        /// </summary>
        public static Tuple<Folder, string> GetParentFolder(string projectId, string folderId, string token)
        {
            int retryCount = 0;
            while (true) //try again logic driven by exception only
            {
                try
                {
                    var response = autodeskApi.GetParentFolder(projectId, folderId, token).Result;
                    var error = WebHelper.checkResponse(response, "");
                    Tuple<Folder, string> ret = Tuple.Create(response.Content, error);
                    return ret;
                }
                catch (RetryException retryex)
                {
                    //It's possible that we are calling too fast or Autodesk is having some problems
                    retryCount++;
                    if (retryCount >= _MaxRetryCount)
                    {
                        Logger.WriteLine($"RateLimit Exception: Hit the maximum retry count: {_MaxRetryCount}. Throwing.");
                        throw;
                    }
                    int sleep = (retryex.DelaySeconds > 0) ? retryex.DelaySeconds : 20;
                    Logger.WriteLine($"***Rate Limit exception. Sleeping for {sleep} sec before a retry");
                    System.Threading.Thread.Sleep(sleep * 1000);
                    continue;
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the project content and drops the status name, like GetTopFolders, with the same
        /// retry limit and delays.
        /// </summary>
        public static ApiProject GetProject(string hubId, string projectId, string token)
        {
            int retryCount = 0;
            while (true) //try again logic driven by exception only
            {
                try
                {
                    var response = autodeskApi.GetProject(hubId, projectId, token).Result;
                    WebHelper.checkResponse(response, "");
                    return response.Content;
                }
                catch (RetryException retryex)
                {
                    retryCount++;
                    if (retryCount >= _MaxRetryCount)
                    {
                        Logger.WriteLine($"***RateLimit Exception: Hit the maximum retry count: {_MaxRetryCount}. Throwing.");
                        throw;
                    }
                    int sleep = (retryex.DelaySeconds > 0) ? retryex.DelaySeconds : 20;
                    Logger.WriteLine($"***Rate Limit exception. Sleeping for {sleep} sec before a retry");
                    System.Threading.Thread.Sleep(sleep * 1000);
                    continue;
                }
                catch
                {
                    throw;
                }
            }
        }
    }
}
