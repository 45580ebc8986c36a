/*
 * Tests how TaskDivider decides whether to split a task's items, and how many chunks it makes.
 * Also tests how a sub-task reads its share from SubTask parameters. Items are names A1..An from
 * the sheets helper.
 */
using System.Linq;
using Clarity.PluginAPI.DivideTasks;
using Telsavia.PluginAPI;
using Xunit;

namespace Clarity.Tests.Core
{
	public class TaskDivisionTests
	{
		private static string[] sheets(int n) => Enumerable.Range(1, n).Select(i => "A" + i).ToArray();

		[Fact]
		public void LargeTask_IsDividedIntoEvenBatches_AndRunsWholeWithoutASchedule()
		{
			// "yes" counts as true; no threshold or batch size is given, so their defaults apply.
			var t = CoreTestTasks.Create(7, null, ("Split Large Tasks?", "yes"));
			var divider = TaskDivider<string>.GetTaskDividerForStrings(t, sheets(100));

			Assert.True(divider.ShouldDivide());
			// 100 items in batches of at most 30 become 4 even chunks of 25.
			Assert.Equal(4, divider.ChunkCount);
			// Without "Clarity.ScheduleId" no sub-task can be launched, so this task keeps every item.
			Assert.Equal(100, divider.Divide().Length);
			Assert.False(divider.LaunchedOtherTasks);
		}

		[Fact]
		public void SmallOrUnsplitTasks_AreNotDivided()
		{
			var atThreshold = CoreTestTasks.Create(7, null, ("Split Large Tasks?", "true"), ("Split if larger than X items:", "10"));
			// Ten items against a threshold of 10 stay whole, so splitting needs strictly more
			// items than the threshold.
			Assert.False(TaskDivider<string>.GetTaskDividerForStrings(atThreshold, sheets(10)).ShouldDivide());

			var notSplit = CoreTestTasks.Create(7, null);
			// Without "Split Large Tasks?", even 500 items are not divided.
			Assert.False(TaskDivider<string>.GetTaskDividerForStrings(notSplit, sheets(500)).ShouldDivide());
		}

		[Fact]
		public void SubTask_ReadsItsShareAndRefusesToDivideAgain()
		{
			var t = CoreTestTasks.Create(8, 7,
				("Split Large Tasks?", "true"),
				("Split if larger than X items:", "2"),
				("Split into batches of:", "2"),
				("Clarity.ScheduleId", "12"),
				("SubTask.IsProcessing", "True"),
				("SubTask.Name", "Split into Set: 3/7"),
				("SubTask.Items", "A5|A6"));

			var options = DivideOptions.CreateDefault(t);
			Assert.True(options.IsSubTask);
			Assert.Equal(new[] { "A5", "A6" }, options.SubTaskItemIds);
			// "Split into Set: 3/7" becomes the suffix Set_[3]_of_[7].
			Assert.Equal("Set_[3]_of_[7]", options.SubTaskItemCombinedSuffix);

			var divider = TaskDivider<string>.GetTaskDividerForStrings(t, sheets(10));
			// A task already marked as a processing sub-task throws ClarityException when asked to
			// divide again.
			Assert.Throws<ClarityException>(() => divider.Divide());
		}
	}
}
