/*
 * A name/value pair for a task: Name is fixed after construction, while Value can be changed by
 * TaskBuilder's merges.
 */
namespace Clarity.PluginAPI.Task_Api.Implementation;

internal sealed class TaskParameter
{
	internal string Name { get; private set; }

	internal string Value { get; set; }

	internal bool IsClaritySubTaskParameter => Name.ToLower().StartsWith("subtask.") || Name.ToLower().StartsWith("clarity.subtask.");

	internal bool IsClarityInternalParameter => Name.ToLower().StartsWith("clarity.");

	/// <summary>
	/// Example: "Clarity.ScheduleId" is ignored, while "Clarity.SubTask.DoNotCombine" and
	/// "SubTask.Items" are kept.
	/// </summary>
	public bool IgnoreParameterOnCreate => IsClarityInternalParameter && !IsClaritySubTaskParameter;

	public TaskParameter(string name, string value)
	{
		Name = name;
		Value = value;
	}
}
