namespace CentralServerWebServices.Models.REST
{
    public class GroupModel
    {
        public string ExternalId { get; set; }
        public string Name { get; set; }
    }
}
