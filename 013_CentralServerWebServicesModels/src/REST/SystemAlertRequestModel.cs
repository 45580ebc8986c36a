/*
 * Base alert request with a category id, a type id and a context, shared by the send and clear
 * models.
 */
namespace CentralServerWebServices.Models.REST
{
    public class SystemAlertRequestModel
    {
        public int CategoryId { get; set; }
        public int TypeId { get; set; }
        public string Context { get; set; }
    }
}
