/*
 * A SystemAlertRequestModel with the name of whoever cleared the alert.
 */
namespace CentralServerWebServices.Models.REST
{
    public class SystemAlertClearModel : SystemAlertRequestModel
    {
        public string ClearedBy { get; set; }
    }
}
