namespace ClarityClient.Objects.Space
{
    /// <summary>A Revit parameter that a mapping can use: its category (Source), name, instance or type, and kind.</summary>
    public class RevitParameterToMap
    {
        public string Source { get; set; }
        public string Parameter { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
        public bool? ReadOnly { get; set; }
    }
}
