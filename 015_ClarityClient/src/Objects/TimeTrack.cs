using System;

namespace ClarityClient.Objects
{
    /// <summary>
    /// Time spent and elements edited in one document on one day. Only one timer runs at a time
    /// (TimeTrackingController starts and stops them); TotalMins holds the finished splits.
    /// </summary>
    internal class TimeTrack
    {
        /// <summary>Minutes without a command after which the rest of a split counts as away time.</summary>
        public static double IdleTimeOutMins { get; set; } = 30;

        private DateTime? _started;

        public string DocumentName { get; set; }
        public bool IsDetached { get; set; }
        public bool IsFamily { get; set; }
        public double TotalMins { get; set; }
        public int ElementsAdded { get; set; }
        public int ElementsModified { get; set; }
        public int ElementsDeleted { get; set; }

        public bool IsRunning()
        {
            return _started.HasValue;
        }

        public void Start()
        {
            if (!_started.HasValue)
            {
                _started = DateTime.Now;
            }
        }

        /// <summary>Ends the running split and adds it to TotalMins.</summary>
        public void Stop()
        {
            TotalMins += GetSplit();
            _started = null;
        }

        /// <summary>Minutes of the running split (0 when stopped).</summary>
        public double GetSplit()
        {
            return _started.HasValue ? (DateTime.Now - _started.Value).TotalMinutes : 0;
        }

        /// <summary>
        /// After an idle gap: counts at most IdleTimeOutMins of the running split and restarts it,
        /// so the time away is dropped.
        /// </summary>
        public void ResetIdle()
        {
            if (!_started.HasValue) return;
            TotalMins += Math.Min(GetSplit(), IdleTimeOutMins);
            _started = DateTime.Now;
        }
    }
}
