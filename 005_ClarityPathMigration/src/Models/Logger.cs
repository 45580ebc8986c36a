using System;
using System.IO;

namespace Clarity.PathMigration.Models
{
    /// <summary>
    /// Writes each line to the console and appends it, time-stamped, to PathMigration.log beside
    /// the program.
    /// </summary>
    public static class Logger
    {
        private static readonly string _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PathMigration.log");

        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
            File.AppendAllText(_logFile, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
        }

        public static void WriteException(string message, Exception e)
        {
            WriteLine(message + " " + e.GetType().Name + ": " + e.Message);
        }
    }
}
