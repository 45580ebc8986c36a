namespace Core.BelleTor.Merger;

/// <summary>
/// Format of the 3D artwork of a 3D annotation (the Subtype of its 3D stream).
/// </summary>
internal enum Image3DType
{
    U3D,
    Prc,
}
