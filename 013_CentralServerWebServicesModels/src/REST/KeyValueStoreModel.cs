using System;

namespace CentralServerWebServices.Models.REST
{
    /// <summary>
    /// One stored key and value with the time it last changed.
    /// </summary>
    public class KeyValueStoreModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public DateTime DateLastUpdated { get; set; }
    }
}
