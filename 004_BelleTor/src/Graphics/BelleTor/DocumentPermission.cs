/*
 * Permission levels numbered 1 to 3; the default value 0 matches no member.
 */
#pragma warning disable RS1035, CA1416
namespace Graphics.BelleTor
{
    internal enum DocumentPermission : int
    {

        NoChangesAllowed = 1,
        AllowFormFilling = 2,
        AllowFormFillingAndAnnotation = 3
    }
}
