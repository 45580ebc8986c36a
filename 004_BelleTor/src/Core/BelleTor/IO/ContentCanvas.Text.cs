using System.Collections.Generic;
using App.Pdf.Writing;
using Graphics.BelleTor;
using PdfMerging;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// Text drawing on a content canvas (font selection, text showing) and the form XObject side
    /// of an appearance stream: the fonts it names and the resources copied from a source
    /// appearance, written with the stream's dictionary.
    /// </summary>
    internal partial class ContentCanvas
    {
        private static readonly int ResourcesKey = NameObjectBase.ComputeKey("Resources");

        private bool textMode;
        private bool textObjectOpen;
        private PdfFont font;
        private List<PdfFont> fonts;
        private List<PdfObjectBase> xObjects;
        private PdfObject2 copiedResources;
        private Pdf.Parsing.PdfStreamParser copiedResourcesParser;

        /// <summary>
        /// Set by a drawer that writes text into the stream.
        /// </summary>
        internal bool TextMode
        {
            get { return textMode; }
            set { textMode = value; }
        }

        /// <summary>
        /// The font that the text written next uses.
        /// </summary>
        internal new PdfFont Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Switches text mode on, opening a text object (BT) unless one is open already.
        /// </summary>
        public void SetTextMode()
        {
            textMode = true;
            if (!textObjectOpen)
            {
                Write_BT();
            }
        }

        /// <summary>
        /// Selects the font and size (Tf). A page names the font in its resources as /Fn; an
        /// appearance stream keeps its own font list, written as its /Resources.
        /// </summary>
        public virtual void Write_Tf(PdfFont font, float fontSize)
        {
            if (font is Core.BelleTor.Text.IFontResource)
            {
                DocumentWriter.SetFontSubsetter((Core.BelleTor.Text.IFontResource)font);
            }
            this.font = font;
            WriteRaw("/" + GetFontResourceName(font) + " " + Number(fontSize) + " Tf\n");
        }

        private string GetFontResourceName(PdfFont font)
        {
            if (this is ContentWriter)
            {
                return "F" + ((ContentWriter)this).Resources.Fonts.Add(font);
            }
            if (fonts == null)
            {
                fonts = new List<PdfFont>();
            }
            int index = fonts.IndexOf(font);
            if (index < 0)
            {
                fonts.Add(font);
                index = fonts.Count - 1;
            }
            return "F" + (index + 1);
        }

        /// <summary>
        /// The number n of the name /Xn that an appearance stream's resources give xObject.
        /// </summary>
        private int AddXObject(PdfObjectBase xObject)
        {
            if (xObjects == null)
            {
                xObjects = new List<PdfObjectBase>();
            }
            int index = xObjects.IndexOf(xObject);
            if (index < 0)
            {
                xObjects.Add(xObject);
                index = xObjects.Count - 1;
            }
            return index + 1;
        }

        /// <summary>
        /// Shows the text (Tj) in the current font's encoding.
        /// </summary>
        public void WriteTextChars(char[] text)
        {
            ShowText(text, 0, text.Length, false);
        }

        /// <summary>
        /// Shows part of the text (Tj) in the current font's encoding.
        /// </summary>
        public void ShowText(char[] text, int start, int length, bool rightToLeft)
        {
            byte[] bytes = font.Encoder.Encode(DocumentWriter.FontSubsetter, text, start, length, rightToLeft);
            BufferChunk chunk = Buffer.ReserveSpace(bytes.Length * 2 + 6);
            chunk.WriteOpenParen();
            for (int i = 0; i < bytes.Length; i++)
            {
                chunk.WriteEscapedByte(bytes[i]);
            }
            chunk.WriteCloseParen();
            WriteRaw(" Tj\n");
        }

        /// <summary>
        /// Makes sure the font of a text drawing is among the stream's resources.
        /// </summary>
        internal void CompleteAppearance()
        {
            if (textMode && font != null)
            {
                GetFontResourceName(font);
            }
        }

        /// <summary>
        /// Completes the appearance and ends its stream.
        /// </summary>
        internal void Complete()
        {
            CompleteAppearance();
            Finish();
        }

        /// <summary>
        /// Takes the /Resources of a source appearance stream whose content is copied into this
        /// stream as it is.
        /// </summary>
        internal void CopyResources(StreamObject stream)
        {
            CopyResources(stream, null);
        }

        /// <summary>
        /// Like CopyResources(stream); parser decrypts the source's strings.
        /// </summary>
        internal void CopyResources(StreamObject stream, Pdf.Parsing.PdfStreamParser parser)
        {
            copiedResources = stream.FindValue(ResourcesKey);
            copiedResourcesParser = parser;
        }

        /// <summary>
        /// The form XObject entries of an appearance stream (a canvas drawn for a form field):
        /// type, bounding box and resources. Page contents write none.
        /// </summary>
        private void WriteFormEntries(PdfWriter writer)
        {
            if (FormField == null)
            {
                return;
            }
            writer.WriteName(TypeKey);
            writer.WriteName(XObjectName);
            writer.WriteName(SubtypeKey);
            writer.WriteName(FormName);
            writer.WriteName("BBox");
            writer.WriteArrayOpen();
            writer.WriteNumber(0);
            writer.WriteNumber(0);
            writer.WriteNumber(FieldWidth);
            writer.WriteNumber(FieldHeight);
            writer.WriteArrayClose();
            if (copiedResources != null)
            {
                writer.WriteName("Resources");
                if (copiedResourcesParser != null)
                {
                    copiedResources.WriteTo(copiedResourcesParser, writer);
                }
                else
                {
                    copiedResources.WriteTo(writer);
                }
            }
            else if (fonts != null || xObjects != null)
            {
                writer.WriteName("Resources");
                writer.WriteDictionaryOpen();
                WriteResourceNames(writer, PdfObjectBase.Font, "F", fonts);
                WriteResourceNames(writer, XObjectName, "X", xObjects);
                writer.WriteDictionaryClose();
            }
        }

        private static void WriteResourceNames<T>(PdfWriter writer, byte[] kind, string prefix, List<T> resources) where T : PdfObjectBase
        {
            if (resources == null)
            {
                return;
            }
            writer.WriteName(kind);
            writer.WriteDictionaryOpen();
            for (int i = 0; i < resources.Count; i++)
            {
                writer.WriteName(prefix + (i + 1));
                writer.WriteReference(writer.Resources.Add(resources[i]));
            }
            writer.WriteDictionaryClose();
        }
    }
}
