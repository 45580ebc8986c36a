/*
 * Whether sheets are mapped, and which part the mapping covers.
 */
namespace Clarity.FileAccessor
{
    public class MapBehaviour
    {
        public enum MapOptionEnum { None, Views, ProjectInfo, All }
        public bool Map { get; set; }
        public MapOptionEnum MapOption { get; set; }
    }
}
