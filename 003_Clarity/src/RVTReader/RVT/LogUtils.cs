/*
 * Internal static logging entry points for comments, messages and exceptions; each body is empty,
 * so calls return without recording anything.
 */
using System;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository;
using log4net.Core;

namespace RVTReader.RVT
{
    static class LogUtils
    {
        static internal void logComment(String msg)
        {
        }

        static internal void LogMessage(String msg)
        {
        }

        static internal void logException(Exception ex)
        {
        }
    }
}
