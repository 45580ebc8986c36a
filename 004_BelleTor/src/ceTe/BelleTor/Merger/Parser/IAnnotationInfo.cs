using BelleTor.Forms;
using Graphics.BelleTor;

namespace ceTe.BelleTor.Merger.Parser
{
    // Encapsulates the raw pdf annotation for manipulation in upstream applications.
    internal interface IAnnotationInfo
    {
        // Merges a FormField to this annotation.
        PdfObjectBase ParseAnnotation(PdfResources formField, FieldCollection linkPageElement, bool isRequired, bool isNoView, int flags, bool shouldNotZoom);

        // Merges a PageLink. 
        PdfObjectBase ParseAnnotation(bool shouldOpenInNewWindow, int pageNumber, bool shouldNotZoom);

        // The number assigned to this formfield by the authoring appplication
        // or the page link button's identification number.
        int OriginalObjectNumber { get; }

        /// <summary>
        /// Read alongside IsWidgetAnnotation and Is3DAnnotation; this interface does not state that
        /// only one of these flags is true at a time.
        /// </summary>
        bool IsNoteAnnotation { get; }
        // true if this object is a formfield widget, false if it is a link button instead.
        bool IsWidgetAnnotation { get; }

        bool Is3DAnnotation { get; }
    }
}
