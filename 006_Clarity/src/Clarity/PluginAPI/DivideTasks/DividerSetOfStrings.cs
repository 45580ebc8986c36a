/*
 * Wraps a string array as a task divider set after checking its inputs: a batch size of zero or
 * less, or a null or empty array, yields null instead of a set.
 */
namespace Clarity.PluginAPI.DivideTasks
{
    internal class DividerSetOfStrings : TaskDividerSet<string>
    {
        internal static DividerSetOfStrings GetDividerSetOfStringsForDividing(int batchSize, string[] stringList)
        {
            if (batchSize <= 0)
            {
                return null;
            }

            if (stringList == null || stringList.Length == 0)
            {
                return null;
            }

            return new DividerSetOfStrings(batchSize, stringList);
        }

        internal DividerSetOfStrings(int batchSize, string[] stringList) : base(batchSize, stringList)
        {
            
        }
    }
}
