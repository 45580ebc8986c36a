using System;
using System.Collections.Generic;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// A Task definition to be executed by Republic.
    /// </summary>
    [System.Serializable()]
    public class WebTaskDefinition
    {
        /// <summary>
        /// The first entry is an empty string, so a blank ScheduleTimeOption matches an entry.
        /// </summary>
        public static string[] AVAILABLETIMES = new string[6] { "", "NONE", "WEEKLY", "MONTHLY", "2WEEK", "3WEEK" };
        /// <summary>
        /// Day tokens in the form used by DaysOfWeek.
        /// </summary>
        public static string[] DAYSOFWEEK = new string[7] { "SUN", "MON", "TUES", "WED", "THURS", "FRI", "SAT" };

        /// <summary>
        /// Id of task.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of task.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Type of task.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Task enabled or disabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Scope of task. (PROJECT or FILE)
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// If Project Scoped, target for task.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Id of project.
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Task priority, (range 0-10) with 0 being lowest and 10 as high.
        /// </summary>
        public int Priority { get; set; } = 5;

        /// <summary>
        /// When task starts to be ran.
        /// </summary>
        public DateTime StartingDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Scheduling option. (ex: NONE, TIMED, IMMEDIATE, WEBTRIGGER)
        /// </summary>
        public ScheduleOptionType ScheduleOption { get; set; }

        /// <summary>
        /// The catch all property for time type.
        /// </summary>
        public string ScheduleTimeOption { get; set; }

        /// <summary>
        /// If ScheduleTimeOption is in ('TIMED', 'WEEKLY', 'MONTHLY', '2WEEK', '3WEEK') then this is the hour portion.
        /// </summary>
        public int ScheduleTimeHour { get; set; }

        /// <summary>
        /// If ScheduleTimeOption is in ('TIMED', 'WEEKLY', 'MONTHLY', '2WEEK', '3WEEK') then this is the minute portion.
        /// </summary>
        public int ScheduleTimeMinute { get; set; }

        /// <summary>
        /// If ScheduleOption is WEEKLY, this will indicate which days
        /// "SUN MON TUES WED THURS FRI SAT"
        /// </summary>
        public string DaysOfWeek { get; set; }

        /// <summary>
        /// If ScheduleTimeOption is one of MONTHLY, these are the dates it will run.
        /// </summary>
        public string DaysOfMonth { get; set; }

        /// <summary>
        /// Date task will no longer be ran.
        /// </summary>
        public DateTime? EndingDate { get; set; }

        /// <summary>
        /// If task is a snapscan, will it only run if changes are detected?
        /// </summary>
        public bool OnlyOnChange { get; set; }

        /// <summary>
        /// Can task be manually ran in PowerUser app?
        /// </summary>
        public bool ManualLaunchable { get; set; }

        /// <summary>
        /// Email notification on completion.
        /// </summary>
        public bool EmailNotification { get; set; }

        /// <summary>
        /// Does task need admin privilages to run?
        /// </summary>
        public bool AdministratorRequired { get; set; }

        /// <summary>
        /// Does task target need to be set manually? (ex: only available for WEBTRIGGER scheduled tasks).
        /// </summary>
        public bool ManualTarget { get; set; }

        /// <summary>
        /// Notes about this task.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// List of runtime parameters to provide to task.
        /// </summary>
        public List<WebTaskParameter> Parameters { get; set; }

        /// <summary>
        /// Post action to run when this task is completed.
        /// </summary>
        public WebTaskPostAction PostAction { get; set; }

        /// <summary>
        /// Based on information provided, return the TimeSpan that will be used for scheduling of WEEKLY, MONTHLY, 2WEEK, and 3WEEK tasks.
        /// </summary>
        /// <returns>TimeSpan of this schedule (if applicable)</returns>
        public TimeSpan? GetScheduleTime()
        {
            // Only TIMED yields a time of day, e.g. hour 14 and minute 30 give 14:30:00. Every
            // other option returns null. Hours or minutes out of range roll over instead of
            // failing; 25 hours becomes one day and one hour.
            if (ScheduleOption == ScheduleOptionType.TIMED)
            {
                return new TimeSpan(ScheduleTimeHour, ScheduleTimeMinute, 0);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Schedule Options of task when a task is executed.
        /// </summary>
        public enum ScheduleOptionType
        {
            /// <summary>
            /// No Schedule Option provided.
            /// </summary>
            NONE,

            /// <summary>
            /// Task defined on a time option.
            /// </summary>
            TIMED,

            /// <summary>
            /// Task to be performed immediately.
            /// </summary>
            IMMEDIATE,

            /// <summary>
            /// Task defined on a web trigger basis. (must be ran web service)
            /// </summary>
            WEBTRIGGER,
        };
    }
}
