using System.Collections.Generic;

namespace Clarity.PluginAPI
{
    /// <summary>
    /// Adds the ability to specify that you'd like to change the target and schedule id of the task you are trying to create.
    /// </summary>
    /// <remarks>
    /// If you do not specify a target and schedule id - the task will be created at the same category of your calling task.
    /// </remarks>
    public class TaskCreateOptions
    {        
        /// <summary>
        /// Starts as an empty list so Add can append without a null check.
        /// </summary>
        internal List<Task_Api.Implementation.TaskCreateParameter> AddedParameters { get; set; } = new List<Task_Api.Implementation.TaskCreateParameter>();

        /// <summary>
        /// Starts as an empty list so ModifyValue can search it without a null check.
        /// </summary>
        internal List<Task_Api.Implementation.TaskCreateParameter> ModifiedParameters { get; set; } = new List<Task_Api.Implementation.TaskCreateParameter>();

        /// <summary>
        /// Override the target name that you called use to replace the incoming target for the new task you are creating
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Override the schedule id that you would like to use to replace the incoming schedule id for the new task you are creating
        /// </summary>
        public string ScheduleId { get; set; }

        /// <summary>
        /// Do you have a schedule id?
        /// </summary>
        public bool HasScheduleId
        {
            get
            {
                // An empty string counts as not set, the same as null.
                return !string.IsNullOrEmpty(ScheduleId);
            }
        }
        /// <summary>
        /// Do you have a target?
        /// </summary>
        public bool HasTarget
        {
            get
            {
                return !string.IsNullOrEmpty(Target);
            }
        }
        /// <summary>
        /// Does this have modified task parameters?
        /// </summary>
        public bool HasModifiedParameters
        {
            get
            {
                return ModifiedParameters != null && ModifiedParameters.Count > 0;
            }
        }
        /// <summary>
        /// Does this have added task parameters?
        /// </summary>
        public bool HasAddedParameters
        {
            get
            {
                return AddedParameters != null && AddedParameters.Count > 0;
            }
        }
        /// <summary>
        /// Add parameters for the new task to be created
        /// </summary>
        /// <param name="name">The name of the parameter you'd liek to set</param>
        /// <param name="value">The value of the parameter you'd like to set</param>
        /// <returns>The options instance</returns>
        public TaskCreateOptions Add(string name, object value)
        {
            // Repeated names are all kept here; the creator later keeps only the first one whose
            // name is not yet present.
            AddedParameters.Add(new Task_Api.Implementation.TaskCreateParameter(name, value != null ? value.ToString() : null));
            return this;
        }

        /// <summary>
        /// Change the parameters for the new task to be created
        /// </summary>
        /// <param name="name">The name of the parameter you'd liek to modify</param>
        /// <param name="value">The new value of the parameter you'd like to set</param>
        /// <returns>The options instance</returns>
        public TaskCreateOptions ModifyValue(string name, object value)
        {
            // The name match here is case-sensitive, unlike the case-insensitive match the creator
            // uses when it applies the values.
            int index = ModifiedParameters.FindIndex(x => x.Name == name);
            if (index >= 0)
            {
                // Setting the same name again replaces the earlier value, so the last call wins.
                ModifiedParameters[index] = new Task_Api.Implementation.TaskCreateParameter(name, value != null ? value.ToString() : null);
            }
            else
            {
                ModifiedParameters.Add(new Task_Api.Implementation.TaskCreateParameter(name, value != null ? value.ToString() : null));
            }
            return this;
        }
    }
}
