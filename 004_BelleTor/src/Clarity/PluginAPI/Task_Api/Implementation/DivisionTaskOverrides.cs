/*
 * Overrides used for split batches: only DoNotCombineWithOtherTasks is set, so
 * AddSubTaskParameters emits Clarity.SubTask.DoNotCombine=TRUE.
 */
namespace Clarity.PluginAPI.Task_Api.Implementation;

internal class DivisionTaskOverrides : TaskOverrides
{
	internal static DivisionTaskOverrides OverridesForDivision()
	{
		return new DivisionTaskOverrides();
	}

	public DivisionTaskOverrides()
	{
		base.DoNotCombineWithOtherTasks = true;
	}
}
