/*
 * Holds one name and value for a task request and classifies the name by prefix, ignoring case, to
 * decide whether it is sent when the task is created.
 */
namespace Clarity.PluginAPI.Task_Api.Implementation
{
    /// <summary>
    /// This is a Name Value Pair for Task Creation
    /// </summary>
    internal sealed class TaskCreateParameter
    {
        internal string Name { get; private set;}

        internal string Value { get; set;}

        public TaskCreateParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal bool IsClaritySubTaskParameter
        {
            get
            {
                return Name.ToLower().StartsWith("subtask.") || Name.ToLower().StartsWith("clarity.subtask.");
            }
        }

        internal bool IsClarityInternalParameter
        {
            get
            {
                return Name.ToLower().StartsWith("clarity.");
            }
        }

        /// <summary>
        /// Example: "Clarity.Foo" is skipped, while "Clarity.SubTask.DoNotCombine" and
        /// "SubTask.Items" are sent. A name with neither prefix is always sent.
        /// </summary>
        public bool IgnoreParameterOnCreate
        {
            get
            {
                return IsClarityInternalParameter && !IsClaritySubTaskParameter;
            }
        }
    }
}
