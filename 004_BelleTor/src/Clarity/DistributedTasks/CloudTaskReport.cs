using System;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// What a cloud ("design automation") run of a task reports back; it is sent on, as JSON, with
	/// the task's completion.
	/// </summary>
	public class CloudTaskReport
	{
		public DateTime? TimeStarted { get; set; }
		public DateTime? TimeFinished { get; set; }

		/// <summary>The seconds the run took; 0 while either time is unknown.</summary>
		public float getTimeCompleted()
		{
			if (TimeStarted == null || TimeFinished == null)
				return 0;
			return (float)(TimeFinished.Value - TimeStarted.Value).TotalSeconds;
		}
	}
}
