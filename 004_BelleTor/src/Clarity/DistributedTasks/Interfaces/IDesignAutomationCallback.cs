/*
 * Two callbacks, each taking a task and its CloudTaskReport and returning a bool.
 */
namespace Clarity.DistributedTasks.Interfaces;

internal interface IDesignAutomationCallback
{
	bool SetDesignAutomationTaskCompleted(DistributedTask dTask, CloudTaskReport workItemTransform);

	bool SetDesignAutomationTaskErrored(DistributedTask dTask, CloudTaskReport workItemTransform);
}
