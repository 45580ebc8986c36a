/*
 * Declares a plugin logger with a settable line prefix and id. It offers plain, time-stamped and
 * exception logging, plus a separate channel for QA tests.
 */
using System;
using System.Xml.Serialization;

namespace Telsavia.PluginAPI
{
    public interface IPluginLogger {
        /// <summary>
        /// Get the log line prefix
        /// </summary>
        string Prefix { get; set; }
        /// <summary>
        /// Callers can check this flag before sending messages through LogToQATests.
        /// </summary>
        bool supportsQATests { get; }

        int Id { get; set; }

        /// <summary>
        /// When visible is omitted, it is false.
        /// </summary>
        void Log(string message, bool visible = false);

        void LogToQATests(string message);

        void LogWithTimeStamp(string message, bool visible);

        void LogException(string message, Exception ex);
    }
}
