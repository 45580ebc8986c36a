/*
 * Implements ITaskLogger for one distributed task. Every Log message goes to the Revit journal,
 * and visible messages also go to an ILogView and, from a background task, to the TaskManager as a
 * timestamped ProgressLogEntry. An Id of -1 means no task is set, and view and host logging then
 * write only a journal note. Exceptions while sending to the view or host are caught and written
 * to the journal instead of reaching the caller.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.Proxies;
using Telsavia.PluginAPI;
using Autodesk.Revit.UI;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using TaskEventLogEntry = Clarity.DistributedTasks.Proxies.ProgressLogEntry;

namespace ClarityClient.Helpers
{
    class TaskLogger : ITaskLogger
    {
        Autodesk.Revit.ApplicationServices.Application _app;
        string _prefixForLog;
        int _id;
        TaskManager _manager;
        ILogView _view;
        // A task logger may be sent to a running task, be passed around to helper objects, and/or be used while delayed
        public TaskLogger(Autodesk.Revit.ApplicationServices.Application application, TaskManager manager, ILogView view, int id)
        {   // Set values, don't assign task here
            _app = application;
            _id = id;
            _manager = manager;
            _view = view;
        }

        /// <summary>
        /// The prefix is read only by getFormattedMessage, so it affects only LogWithTimeStamp
        /// output.
        /// </summary>
        public string Prefix { get { return _prefixForLog; } set { _prefixForLog = value; } }
        public int Id { get { return _id; } set { _id = value; } }

        public bool supportsQATests { get { return false; } }

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="message">Text to log</param>
        /// <param name="visible">Whether message should be visible or called fire and forget and ignored by caller</param>
        public void Log(string message, bool visible)
        {
            if (visible)
            {
                LogToView(message);
                // Host logging runs on a thread-pool task that is never awaited, so the caller
                // does not wait on the TaskManager call and its result is discarded.
                Task.Run(() => { return LogToHost(message); });
            }
            // Every message reaches the journal, whether visible or not.
            _app.WriteJournalComment(message, false);
        }

        public void LogException(string message, Exception ex)
        {
            // The host receives only the exception message, while the journal receives the full
            // ToString text. A null exception appears as UNKNOWN in both.
            Task.Run(() => { return LogToHost(string.Format("{0}.  Details: {1}", message, ex != null ? ex.Message : "UNKNOWN")); });
            string message2 = string.Format("{0}.  Exception: {1}", message, ex != null ? ex.ToString() : "UNKNOWN");

            _app.WriteJournalComment(message2, false);
        }

        public void LogToQATests(string message)
        {
            // This function shouldn't be called since all implementations return false for supportsQATests
            throw new NotSupportedException();
        }

        /// <summary>
        /// With id 7 and prefix "Sync", "done" becomes "==&gt;7 Sync: done", and with no prefix it
        /// becomes "==&gt;Clarity Task:7 done". Without an id, the prefixed form is "==&gt; Sync:
        /// done".
        /// </summary>
        private string getFormattedMessage(string message)
        {
            string logMessageText;
            if (_id != -1)
            {
                logMessageText = "==>Clarity Task:" + _id.ToString() + " " + message;
                if (!string.IsNullOrEmpty(_prefixForLog))
                {
                    logMessageText = "==>" + _id.ToString() + " " + _prefixForLog + ": " + message;
                }
                return logMessageText;
            }

            // Make sure logs that don't have an id, are otherwise marked
            logMessageText = "==>Clarity Task: " + message;
            if (!string.IsNullOrEmpty(_prefixForLog))
            {
                logMessageText = "==> " + _prefixForLog + ": " + message;
            }
            return logMessageText;
            
        }

        public void LogWithTimeStamp(string message, bool visible)
        {
            // Ignores the visible flag and writes only to the journal, with the timestamp option
            // set.
            _app.WriteJournalComment(getFormattedMessage(message), true);
        }

        private bool LogToView(string msg)
        {
            if (Id == -1)
            {
                _app.WriteJournalComment("Unable to log to view! No task id set in logger", false);
                return false;
            }
            if (_view == null)
            {
                _app.WriteJournalComment("Unable to log to view!", false);
                return false;
            }

            try
            {
                _view.WriteLine(msg);
            }
            catch (Exception ex)
            {
                _app.WriteJournalComment("Exception sending task log info to view for task: " + Id.ToString() + ": " + ex.GetType().Name + ": " + ex.Message, false);
            }

            // Returns true even when WriteLine threw, because only a missing id or a missing view
            // count as not logged.
            return true;
        }
        private bool LogToHost(string msg)
        {
            if (Id == -1)
            {
                _app.WriteJournalComment("Unable to log to Host! No task id set in logger", false);
                return false;
            }

            TaskEventLogEntry logMessage = new TaskEventLogEntry();
            // Uses local time for the entry's timestamp.
            logMessage.TimeStamp = DateTime.Now;
            logMessage.Message = msg;

            try
            {
                _manager.SendTaskLog(Id, logMessage,true);
            }
            catch (Exception ex)
            {
                _app.WriteJournalComment("Exception sending task log info to server for task: " + Id.ToString() + ": " + ex.GetType().Name + ": " + ex.Message, false);
            }

            return true;
        }

    }
}
