/*
 * Runs a caller-supplied action, retrying failures after a fixed blocking delay, up to a cap on
 * total attempts, except for listed exception types that are rethrown at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Clarity.SkyScraperApiProxy;

namespace Dalrafen.SkyScraperApiProxy
{
    public static class RetryHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void RetryOnException(int times, TimeSpan delay, Action operation, ICollection<Type> ignoreRetryExceptions)
        {
            var attempts = 0;
            do
            {
                try
                {
                    if (attempts > 0)
                    {
                        _log.InfoExt($"Retry attempt {attempts} for operation.");
                    }

                    // Counted before invoking so the catch sees the number of the attempt that
                    // just failed; with times 3, failures on attempts 1 and 2 retry and the third
                    // is rethrown.
                    attempts++;
                    operation.Invoke();
                    break; // Sucess! Lets exit the loop!
                }
                catch (Exception ex)
                {
                    // IsAssignableFrom also matches subclasses of a listed type; a null list
                    // retries every exception.
                    if (ignoreRetryExceptions != null &&
                        ignoreRetryExceptions.Any(t => t.IsAssignableFrom(ex.GetType())))
                    {
                        _log.Info($"{ex.GetType().Name} Exception caught on attempt {attempts}.  " +
                            $"Retry is ignored for exception type {ex.GetType()} " + ex.Message);
                        // throw; keeps the original stack trace.
                        throw;
                    }

                    if (attempts == times)
                    {
                        throw;
                    }

                    _log.ErrorExt($"{ex.GetType().Name} Exception caught on attempt {attempts} " +
                        $"- will retry after delay {delay} " + ex.Message, null);
                    // Blocks the calling thread for the delay.
                    Task.Delay(delay).Wait();
                }
            } while (true);
        }
    }
}
