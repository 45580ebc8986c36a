/*
 * Plain data classes for link and relationship blocks of REST responses; each holds only
 * auto-properties, mostly a single href string, and Relationships gathers the parent, refs, links
 * and contents blocks.
 */
namespace Clarity.PathMigration.Models
{
    public class Refs
    {
        public Links links { get; set; }
    }

    public class Related
    {
        public string href { get; set; }
    }

    public class Relationships
    {
        public Parent parent { get; set; }
        public Refs refs { get; set; }
        public Links links { get; set; }
        public Contents contents { get; set; }
    }

    public class Schema
    {
        public string href { get; set; }
    }

    public class Self
    {
        public string href { get; set; }
    }

    public class WebView
    {
        public string href { get; set; }
    }
}
