/*
 * Lays out a text area element's string. The element may prepare the characters before the base
 * text area lays them out, and is then notified with the prepared text and this layout.
 */
using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Layout;
using BelleTor.LayoutEngine.LayoutElements;

namespace ReportRendering
{
    internal class TextElementLayout : BelleTor.LayoutEngine.Layout.TextArea
    {
        private BelleTor.LayoutEngine.LayoutElements.TextArea _element;

        #region constructors

        internal TextElementLayout(BelleTor.LayoutEngine.LayoutElements.TextArea element, string text, LayoutContext metrics)
            : base(element, text, metrics)
        {
            _element = element;
        }

        #endregion constructors

        internal override void LayoutText(char[] text)
        {
            // A null element leaves the text as passed and skips the notification after layout.
            if (_element != null)
                text = _element.PrepareText(text);

            base.LayoutText(text);
            if (_element != null)
                _element.OnTextLaidOut(text, this);
        }
    }
}
