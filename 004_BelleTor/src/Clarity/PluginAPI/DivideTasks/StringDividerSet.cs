/*
 * Builds a string divider set, but returns null instead when the batch size is zero or less or
 * when the list is null or empty; TaskDivider's constructor then rejects that null.
 */
namespace Clarity.PluginAPI.DivideTasks;

internal class StringDividerSet : DividerSetBase<string>
{
	internal static StringDividerSet GetDividerSetOfStringsForDividing(int batchSize, string[] stringList)
	{
		if (batchSize <= 0)
		{
			return null;
		}

		if (stringList == null || stringList.Length == 0)
		{
			return null;
		}

		return new StringDividerSet(batchSize, stringList);
	}

	internal StringDividerSet(int batchSize, string[] stringList)
		: base(batchSize, stringList)
	{
	}
}
