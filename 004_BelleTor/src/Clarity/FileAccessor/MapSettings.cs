/*
 * Holds a plain flag and a choice of None, Views, ProjectInfo or All for parameter mapping; it has
 * no behaviour of its own.
 */
namespace Clarity.FileAccessor
{
    // mapping behaviors for Parameter substitution
    internal class MapSettings
    {
        public bool Map { get; set; }

        public MapOptionEnum MapOption { get; set; }

        public enum MapOptionEnum
        {
            None,
            Views,
            ProjectInfo,
            All
        }
    }
}
