/*
 * Holds a border width and a style byte and writes them as a border-style entry: the key, then a
 * dictionary with the width and the style. Both values are stored as given, with no range check.
 */
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// A field's border: its width and style, written as the widget's /BS dictionary.
    /// </summary>
    internal class BorderStyleInfo
    {
        private static readonly byte[] BorderStyleKey = System.Text.Encoding.ASCII.GetBytes("BS");
        private static readonly byte[] WidthKey = System.Text.Encoding.ASCII.GetBytes("W");
        private static readonly byte[] StyleKey = System.Text.Encoding.ASCII.GetBytes("S");
        private readonly float borderWidth;
        private readonly byte type;

        internal BorderStyleInfo(float borderWidth, byte type)
        {
            this.borderWidth = borderWidth;
            this.type = type;
        }

        internal float BorderWidth
        {
            get { return borderWidth; }
        }

        internal byte Type
        {
            get { return type; }
        }

        /// <summary>
        /// Writes the key and its dictionary where the writer stands, so the caller must already be
        /// inside an open dictionary, as the widget's DrawDictionary is.
        /// </summary>
        internal void Draw(PdfWriter writer)
        {
            writer.WriteName(BorderStyleKey);
            writer.WriteDictionaryOpen();
            writer.WriteName(WidthKey);
            writer.WriteNumber(borderWidth);
            writer.WriteName(StyleKey);
            // The style byte is written through the name-writing overload that takes a byte, not
            // as a number.
            writer.WriteName(type);
            writer.WriteDictionaryClose();
        }
    }
}
