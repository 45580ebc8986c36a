/*
 * Shared base for REST clients that classifies failed HTTP responses and retries transient ones.
 * checkResponse logs a non-acceptable response through the subclass's log method. It throws
 * TransientRetryException for retryable statuses and HttpStatusException for the rest.
 * RetryWithExponentialBackoffAsync reruns an action only on TransientRetryException, so the two
 * are meant to be used together.
 */
using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading.Tasks;

namespace Clarity.DistributedTasks
{
   internal abstract class RestClientBase
   {
      protected abstract void log(string msg);

      /// <summary>
      /// Treats 500, 408, 502, 503, 429 and 504 as transient.
      /// </summary>
      protected bool isAppropriateForRetry(HttpResponseMessage response)
      {
         if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError ||
             response.StatusCode == System.Net.HttpStatusCode.RequestTimeout ||
             response.StatusCode == System.Net.HttpStatusCode.BadGateway ||
             response.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable ||
             response.StatusCode == (System.Net.HttpStatusCode)429 ||
             response.StatusCode == System.Net.HttpStatusCode.GatewayTimeout)
            return true;
         return false;
      }

      /// <summary>
      /// With the defaults, an action that keeps failing transiently runs four times, with waits of
      /// 1s, 2s and 4s. On the fourth failure attempt is 3, which is not below maxRetries, so the
      /// exception is rethrown.
      /// </summary>
      protected static async Task<T> RetryWithExponentialBackoffAsync<T>(Func<Task<T>> action, int maxRetries = 3, TimeSpan? initialDelay = null)
      {
         if (action == null)
            throw new ArgumentNullException(nameof(action));

         int attempt = 0;
         TimeSpan delay = initialDelay ?? TimeSpan.FromSeconds(1);

         while (true)
         {
            try
            {
               return await action();
            }
            catch (Exception ex)
            {
               // The exact-type check means subclasses of TransientRetryException are not retried.
               // ExceptionDispatchInfo rethrows the exception with its original stack trace.
               if (ex.GetType() != typeof(TransientRetryException) || attempt++ >= maxRetries)
                  ExceptionDispatchInfo.Capture(ex).Throw();

               await Task.Delay(delay);
               delay = TimeSpan.FromTicks(delay.Ticks * 2); // Exponential backoff
            }
         }
      }

      protected void checkResponse(string reqName, HttpRequestMessage request, HttpResponseMessage response, params HttpStatusCode[] acceptable)
      {
         if (acceptable.Contains(response.StatusCode))
            return;

         var data = response.Content.ReadAsStringAsync();

         if (response.Content != null)
            response.Content.Dispose();

         var error = $"{reqName} Error: {data.Result} Status = {response.StatusCode} {Environment.NewLine}";
         logResponse(error, request, data.Result);
         // Retryable statuses get TransientRetryException with no status details, which are
         // available only in the log written just above.
         if (isAppropriateForRetry(response))
            throw new TransientRetryException();
         throw new HttpStatusException(response.StatusCode, reqName + " Error: " + data.Result);
      }

      /// <summary>
      /// This only gets called due to a response error...
      /// </summary>
      private void logResponse(string msg, HttpRequestMessage request, string responseContent)
      {
         StringBuilder sb = new StringBuilder();
         sb.AppendLine("REST ERROR ON: " + request.Method?.ToString() + ": " + request.RequestUri?.ToString());
         sb.AppendLine("ERROR: " + msg);
         sb.AppendLine("---------ResponseData--------");
         sb.AppendLine(ContentCleaner.cleanupContent(responseContent));
         log(sb);
      }

      private void log(StringBuilder sb)
      {
         log(sb.ToString());
      }
   }
   
}
