/*
 * Plain classes that the cloud API's JSON responses are read into. TopFolder holds a list under
 * data, while Folder and ApiProject each hold one resource.
 */
using System.Collections.Generic;

namespace Clarity.PathMigration.Models
{
    /// <summary>
    /// Bodies of the cloud document API (JSON:API): lowercase names are the JSON field names.
    /// </summary>
    public class TopFolder
    {
        public Links links { get; set; }
        /// <summary>
        /// Program collects the id of each entry here to know where a folder path stops.
        /// </summary>
        public List<Data> data { get; set; }
    }

    public class Folder
    {
        public Links links { get; set; }
        public Data data { get; set; }
    }

    public class ApiProject
    {
        public Links links { get; set; }
        public Data data { get; set; }
    }

    public class Data
    {
        public string type { get; set; }
        public string id { get; set; }
        public Attributes attributes { get; set; }
        public Links links { get; set; }
        public Relationships relationships { get; set; }
    }

    public class Attributes
    {
        /// <summary>
        /// CloudFolderPath uses displayName and falls back to name when it is null; the working
        /// folder is set from a project's name.
        /// </summary>
        public string name { get; set; }
        public string displayName { get; set; }
    }

    public class Links
    {
        public Self self { get; set; }
        public Related related { get; set; }
        public WebView webView { get; set; }
    }

    public class Parent
    {
        public Data data { get; set; }
        public Links links { get; set; }
    }

    public class Contents
    {
        public Links links { get; set; }
    }
}
