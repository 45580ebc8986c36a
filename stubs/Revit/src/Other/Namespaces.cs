// Stand-in for the Revit API: namespaces that callers import but take nothing from.
namespace Autodesk.Revit.DB.DirectContext3D
{
    /// <summary>Only makes the namespace exist, for callers that import it without using anything in it.</summary>
    public static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB.IFC
{
    /// <summary>Only makes the namespace exist, for callers that import it without using anything in it.</summary>
    public static class NamespaceMarker { }
}
