/*
 * Declares a logger contract that extends IPluginLogger with a settable prefix and id,
 * visibility-flagged logging and exception logging.
 */
using System;

namespace Telsavia.PluginAPI
{
    public interface ITaskLogger : IPluginLogger
    {
        string Prefix { get; set; }
        bool supportsQATests { get; }
        int Id { get; set; }
        void Log(string message, bool visible);
        void LogToQATests(string message);
        void LogWithTimeStamp(string message, bool visible);
        void LogException(string message, Exception ex);
    }
}
