/*
 * Adds a message and its creator to the base alert request fields.
 */
namespace CentralServerWebServices.Models.REST
{
    public class SystemAlertSendModel : SystemAlertRequestModel
    {
        public string Message { get; set; }

        public string CreatedBy { get; set; }
    }
}
