namespace Clarity.DistributedTasks.TaskService
{
    /// <summary>A task as GET /REST/Task/{id} returns it: the central server's WebTask model (013).</summary>
    public class WebTask : CentralServerWebServices.Models.SOAP.WebTask
    {
    }
}
