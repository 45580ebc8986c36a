/*
 * Small contracts that page elements implement to draw annotations, report position and size,
 * render under an expansion state, find elements by id, measure and resize layout boxes, and write
 * barcode data, plus the note icon choices.
 */
using System;
using App.Tables;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
    #region IPageElement2

    internal interface IAnnotationDrawer
    {
        void DrawAnnotation(PdfWriter writer);
    }

    /// <summary>
    /// Every sized element is also positioned, so code holding an ISizedElement can read and set X
    /// and Y as well.
    /// </summary>
    internal interface ISizedElement : IPositionedElement
    {
        float Width { get; set; }
        float Height { get; set; }
    }

    internal interface IPositionedElement
    {
        float X { get; set; }
        float Y { get; set; }
    }

    internal interface IExpandableElement
    {
        void Render(ExpansionState state);
    }

    internal interface IPageElementLocator
    {
        Graphics.BelleTor.DocumentElement GetPageElementByID(string id);
    }

    internal interface ILayoutBox
    {
        float GetRequiredHeight();
        ILayoutBox Clone();
        ILayoutBox CloneWithHeight(float height);
        void SetSize(float width, float height);
        void SetHeight(float height);
        Graphics.BelleTor.DocumentElement GetElement();
        bool CanFit(float height);
    }

    internal interface IBarcodeRenderer
    {
        void Write(char[] data, bool flag);
    }

    #endregion

    #region NoteIcon Enum
    /// <summary>
    /// None is last with value 7, so the default value 0 is Comment.
    /// </summary>
    internal enum NoteIcon
    {
        Comment,
        Help,
        Insert,
        Key,
        NewParagraph,
        Note,
        Paragraph,
        None
    }
    #endregion
}
