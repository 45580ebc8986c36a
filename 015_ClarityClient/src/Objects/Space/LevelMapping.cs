namespace ClarityClient.Objects.Space
{
    /// <summary>Which Revit level (by name and unique id) stands for a level of the program. Stored in SpaceSettings.</summary>
    public class LevelMapping
    {
        public string ProgramLevelId { get; set; }
        public string ProgramLevelName { get; set; }
        public int Ordinal { get; set; }
        public string LevelName { get; set; }
        public string LevelUniqueId { get; set; }
    }
}
