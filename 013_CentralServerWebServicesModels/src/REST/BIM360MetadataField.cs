/*
 * One metadata field with a type, an id and a name, plus a list of string values.
 */
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
    public class BIM360MetadataField
    {
        public string type { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public List<string> arrayValues { get; set; }
    }
}
