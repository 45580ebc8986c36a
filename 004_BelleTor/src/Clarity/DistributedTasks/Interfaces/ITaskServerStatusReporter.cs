namespace Clarity.DistributedTasks.Interfaces;

/// <summary>
/// Task Server interface
/// </summary>
internal interface ITaskServerStatusReporter
{
	/// <summary>
	/// Status is passed as free text.
	/// </summary>
	void UpdateTaskServerStatus(string status);
}
