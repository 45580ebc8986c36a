/*
 * Extension methods on a log4net logger that send each message either to a shared delegate, when
 * one is set, or to the logger's own method for that level. The delegate gets the text plus a flag
 * that is false for debug and info and true for warn, error and fatal. Exception details are
 * folded into the text, and fatal text gets a "FATAL: " prefix.
 */
using log4net;
using System;

namespace Clarity.SkyScraperApiProxy
{
    public static class Log4NetExtension
    {
        /// <summary>
        /// Shared static state: assigning it redirects every call through these methods, and
        /// setting it back to null restores log4net output.
        /// </summary>
        public static Action<string, bool> DefaultLogFunction { get; set; }
        
        public static void DebugExt(this ILog log, string message)
        {
            // Checked on each call, so switching the delegate takes effect at once.
            if(DefaultLogFunction != null)
            {
                DefaultLogFunction(message, false);
            }
            else
            {
                log.Debug(message);
            }
        }
        public static void InfoExt(this ILog log, string message)
        {
            if(DefaultLogFunction != null)
            {
                DefaultLogFunction(message, false);
            }
            else
            {
                log.Info(message);
            }
        }
        public static void WarnExt(this ILog log, string message, Exception ex = null)
        {
            if(DefaultLogFunction != null)
            {
                // The delegate takes only a string, so the exception is appended after a newline
                // using its ToString output.
                if(ex != null)
                {
                    DefaultLogFunction(message + Environment.NewLine + "Exception: " + ex.ToString(), true);
                }
                else
                {
                    DefaultLogFunction(message, true);
                }
            }
            else
            {
                // log4net receives the exception as a separate argument, which may be null.
                log.Warn(message, ex);
            }
        }
        public static void ErrorExt(this ILog log, string message, Exception ex = null)
        {
            if (DefaultLogFunction != null)
            {
                if (ex != null)
                {
                    DefaultLogFunction(message + Environment.NewLine + "Exception: " + ex.ToString(), true);
                }
                else
                {
                    DefaultLogFunction(message, true);
                }
            }
            else
            {
                log.Error(message, ex);
            }
        }
        public static void FatalExt(this ILog log, string message, Exception ex = null)
        {
            if (DefaultLogFunction != null)
            {
                if (ex != null)
                {
                    DefaultLogFunction("FATAL: " + message + Environment.NewLine + "Exception: " + ex.ToString(), true);
                }
                else
                {
                    DefaultLogFunction("FATAL: " + message, true);
                }
            }
            else
            {
                log.Fatal(message, ex);
            }
        }
    }
}
