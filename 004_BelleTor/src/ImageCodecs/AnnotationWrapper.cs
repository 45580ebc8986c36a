namespace ImageCodecs;

/// <summary>
/// Writes a merged annotation between the writer's begin- and end-object calls, and carries its
/// tagging state.
/// </summary>
class AnnotationWrapper : Graphics.BelleTor.PdfObjectBase
{
    private Core.BelleTor.Merger.MergedAnnotation annotation;

    /// <summary>
    /// -1 means no StructParent has been assigned.
    /// </summary>
    private int structParent = -1;

    private Graphics.BelleTor.StructureElement structureElement;

    /// <summary>
    /// Stays false until SetStructParentRequired is called.
    /// </summary>
    private bool structParentRequired;

    internal AnnotationWrapper(Core.BelleTor.Merger.MergedAnnotation xFormField)
    {
        annotation = xFormField;
    }

    public override void Draw(Core.BelleTor.IO.PdfWriter writer)
    {
        writer.WriteBeginObject();

        annotation.WriteAnnotation(writer);

        writer.WriteEndObject();
    }

    #region properties

    internal override int StructParent
    {
        get { return structParent; }
        set { structParent = value; }
    }

    /// <summary>
    /// Gets the value indicated that StructParent is required.
    /// </summary>
    /// <value>The value indicated that StructParent is required.</value>
    internal override bool IsStructParentRequired
    {
        get {
            return structParentRequired;
        }
    }

    /// <summary>
    /// Gets or sets the structure element.
    /// </summary>
    /// <value>The structure element.</value>
    internal Graphics.BelleTor.StructureElement StructureElement
    {
        get { return structureElement; }
        set { structureElement = value; }
    }

    /// <summary>
    /// Sets the value indicated that StructParent is required.
    /// </summary>
    /// <value>The value indicated that StructParent is required.</value>
    /// <remarks>This method called when building the tags.</remarks>
    internal void SetStructParentRequired(bool structParentRequired)
    {
        this.structParentRequired = structParentRequired;
    }

    internal override bool AnnotationFormField
    {
        // Taken from the wrapped annotation on every read and never stored here.
        get { return annotation.AnnotationFormField; }
    }

    #endregion
}
