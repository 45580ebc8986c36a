using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    class TaskProgressStats
    {
		internal static TaskProgressStats Get(TaskRunOptions.ITaskProgressCallback pCallback)
		{
			return new TaskProgressStats(pCallback);
		}
		private TaskRunOptions.ITaskProgressCallback _progressCallback;

		private TaskProgressStats(TaskRunOptions.ITaskProgressCallback pCallback)
		{ _progressCallback = pCallback; }

		double _oneItemPercentage;
		double _totalPercentComplete;
		/// <summary>
		/// The 80 is split over the items with int division: 3 items give 26 each, so the items
		/// reach 78. Above 80 items the share is 0 and progress stays off.
		/// </summary>
		internal void InitCount(int maxCount)
		{
			if (maxCount <= 0) { _oneItemPercentage = -1; }
			else
			{
				//split up 80% between the items available.  ZIPs and other silliness eats the remainder
				_oneItemPercentage = 80 / maxCount;  //using int division
			}
			_totalPercentComplete = 0;
		}
		/// <summary>
		/// Per-item progress runs only after InitCount with 1 to 80 items, and while the total is
		/// still at or below 100.
		/// </summary>
		bool isValid() { return _oneItemPercentage > 0 && _totalPercentComplete <= 100; }
		int getNext()
		{
			_totalPercentComplete = _totalPercentComplete + _oneItemPercentage;
			return (int)_totalPercentComplete;  //int trim!
		}

		internal int TotalPercentComplete { get { return (int)_totalPercentComplete; } }

		public void SetProgressMessage(string progressMsg)
		{
			if (_progressCallback == null) { return; }
			//send percentage we're at
			_progressCallback.OnProgress((int)_totalPercentComplete, progressMsg);
		}
		public void SetProgressConstant(int percentage, string progressMsg)
		{
			// Constant progress is ignored until InitCount has given a positive per-item share.
			if (_oneItemPercentage <= 0) { return; } //also don't set if class NOT ready for progress on top of a count?
			if (_progressCallback == null) { return; }  //nobody listening yet

			//set progress as hard limit, no calculations
			_totalPercentComplete = percentage;
			_progressCallback.OnProgress(percentage, progressMsg);
		}
		public void OnProgress(string progressMsg)
		{
			if (!isValid()) { return; } //also don't set if class NOT ready for progress on top of a count?
			if (_progressCallback == null) { return; }  //nobody listening yet

			int newPercentage = getNext();
			// The value is capped at 100 for the callback, while the internal total can go past
			// it.
			if (newPercentage > 100)
			{
				_progressCallback.OnProgress(100, progressMsg);  //clip at 100
				return;
			}

			_progressCallback.OnProgress(newPercentage, progressMsg);
		}
	}
}
