/*
 * Enumerates the render modes for a 3D model, from bounding boxes and vertices through wireframes
 * to solid and illustration styles, along with color themes; BoundingBox and None are 0 and so the
 * defaults.
 */
namespace BelleTor.PageElements
{
    internal enum ModelRenderMode
    {
        BoundingBox,
        TransparentBoundingBox,
        TransparentBoundingBoxOutline,
        Vertices ,
        ShadedVertices,
        Wireframe ,
        ShadedWireframe  ,
        Solid,
        Transparent,
        SolidWireframe,
        TransparentWireframe,
        Illustration,
        SolidOutline,
        ShadedIllustration,
        HiddenWireframe
    }

    internal enum ColorTheme
    {
        None,
        White,
        Day,
        Bright,
        Primary,
        Night,
        Blue,
        Red,
        Cube,
        Cad,
        Headlamp
    }
}
