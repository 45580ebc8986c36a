/*
 * Holds a hub's id, name and region. Id and name are fixed after construction, while Region stays
 * settable.
 */
namespace Clarity.SkyScraperApiProxy
{
    public class SkyScraperApiHub
    {
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Region { get; set; }
        public SkyScraperApiHub(string id, string n, string r)
        {
            Id = id;
            Name = n;
            Region = r;
        }
    }
}
