/*
 * Base type for one string-to-string attribute value transformation.
 */
namespace Clarity.FileAccessor
{
    public abstract class AttributeMappingOperation
    {
        public abstract string Execute(string from);
    }
}
