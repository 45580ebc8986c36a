/*
 * Turns drawing calls into the bytes of one PDF content stream. Every operator goes through
 * Operator or WriteRaw into the ChunkedBufferWriter, with numbers formatted by Number and path and
 * text-matrix points converted by PdfX and PdfY. Finish must run once drawing is done: it turns
 * the buffer into Contents, which Draw then writes as an indirect stream object whose dictionary
 * holds the form entries, if any, and the Length. The textObjectOpen flag that Write_BT and
 * Write_ET set is what SetTextMode checks before opening a text object, and Write_Do relies on
 * FormField to decide whether an XObject can be named.
 */
using System;
using System.Globalization;
using App.Pdf.Writing;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// Writes a content stream (page contents or a form XObject / appearance stream): PDF
    /// operators into a ChunkedBufferWriter; Finish closes the stream and Draw writes it as an
    /// indirect stream object.
    /// </summary>
    internal partial class ContentCanvas : PdfObjectBase
    {
        /// <summary>
        /// The key as raw bytes, handed to WriteName in Draw for the stream's /Length entry.
        /// </summary>
        private static readonly byte[] LengthKey = { (byte)'L', (byte)'e', (byte)'n', (byte)'g', (byte)'t', (byte)'h' };

        /// <summary>
        /// The document writer; its FontSubsetter and Document are reached through the properties
        /// below.
        /// </summary>
        private readonly PdfWriter documentWriter;
        /// <summary>
        /// Target of every operator; the Buffer setter can replace it, and Finish turns it into
        /// Contents.
        /// </summary>
        private ChunkedBufferWriter buffer;
        private PageBase dimensions;
        /// <summary>
        /// Stays null until Finish; Draw reads its Length, so Draw must come after Finish.
        /// </summary>
        private StreamSource contents;

        internal ContentCanvas(PdfWriter writer, ChunkedBufferWriter buffer, PageBase dimensions)
        {
            documentWriter = writer;
            this.buffer = buffer;
            this.dimensions = dimensions;
        }

        internal PdfWriter DocumentWriter
        {
            get { return documentWriter; }
        }

        internal PdfResources Document
        {
            get { return documentWriter.Document; }
        }

        internal ChunkedBufferWriter Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        internal PageBase Dimensions
        {
            get { return dimensions; }
        }

        /// <summary>
        /// The finished stream; null until Finish.
        /// </summary>
        internal StreamSource Contents
        {
            get { return contents; }
        }

        internal virtual void Finish()
        {
            // SetGraphicsMode runs before the buffer is closed, as it does before q and Q, so
            // anything it writes still lands in the stream.
            SetGraphicsMode();
            contents = buffer.Finish();
        }

        public override void Draw(PdfWriter writer)
        {
            // Begin object, a dictionary with the form entries (none for page contents) and
            // /Length of the finished contents, then the stream data and end of object. Called
            // before Finish, it fails because contents is still null.
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            WriteFormEntries(writer);
            writer.WriteName(LengthKey);
            writer.WriteStreamLength(contents.Length);
            writer.WriteDictionaryClose();
            writer.WriteStream(contents);
            writer.WriteEndObject();
        }

        // Low-level output.

        protected void WriteRaw(string text)
        {
            // Reserves exactly one byte per char and stores each char cast to byte, so the text
            // written here is expected to be ASCII operator text.
            BufferChunk chunk = buffer.ReserveSpace(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                chunk.Data[chunk.Position++] = (byte)text[i];
            }
        }

        protected static string Number(float value)
        {
            // Whole values print without a decimal point: 2f gives "2".
            if (value == (int)value)
            {
                return ((int)value).ToString(CultureInfo.InvariantCulture);
            }
            // Other values are rounded to four places with trailing zeros dropped: 0.333333 gives
            // "0.3333", 12.5 gives "12.5", and 1.00001 rounds to 1 and prints "1".
            return Math.Round(value, 4).ToString("0.####", CultureInfo.InvariantCulture);
        }

        private void Operator(string op, params float[] operands)
        {
            // Operands come first, each followed by a space, then the operator and a newline:
            // Operator("cm", 1, 0, 0, 1, 10, 20.5f) writes "1 0 0 1 10 20.5 cm".
            System.Text.StringBuilder line = new System.Text.StringBuilder();
            foreach (float operand in operands)
            {
                line.Append(Number(operand)).Append(' ');
            }
            line.Append(op).Append('\n');
            WriteRaw(line.ToString());
        }

        // Graphics state.

        public void Write_q_()
        {
            Write_q_(false);
        }

        public void Write_q_(bool padding)
        {
            SetGraphicsMode();
            // Padding starts q on a fresh line.
            WriteRaw(padding ? "\nq\n" : "q\n");
        }

        public void Write_Q()
        {
            Write_Q(false);
        }

        public void Write_Q(bool padding)
        {
            SetGraphicsMode();
            // Padding starts Q on a fresh line.
            WriteRaw(padding ? "\nQ\n" : "Q\n");
        }

        /// <summary>
        /// Translation by (e, f).
        /// </summary>
        public void Write_cm(float e, float f)
        {
            Operator("cm", 1f, 0f, 0f, 1f, e, f);
        }

        /// <summary>
        /// Linear part only, no translation.
        /// </summary>
        public void Write_cm(float a, float b, float c, float d)
        {
            Operator("cm", a, b, c, d, 0f, 0f);
        }

        public void Write_cm(float a, float b, float c, float d, float e, float f)
        {
            Operator("cm", a, b, c, d, e, f);
        }

        public void Write_w_(float width)
        {
            Operator("w", width);
        }

        public void SetLineWidth(float width)
        {
            Write_w_(width);
        }

        public void SetLineCap(LineCapStyle cap)
        {
            // The enum value goes in as a float, and Number prints it as a whole number, so a
            // value of 1 gives "1 J".
            Operator("J", (int)cap);
        }

        public void SetLineJoin(LineJoinStyle join)
        {
            Operator("j", (int)join);
        }

        public void SetMiterLimit(float limit)
        {
            Operator("M", limit);
        }

        public void SetLineStyle(DashPattern pattern)
        {
            // Dash array followed by phase 0: lengths {3, 2} give "[3 2] 0 d", and an empty
            // pattern gives "[] 0 d", a solid line.
            System.Text.StringBuilder line = new System.Text.StringBuilder("[");
            float[] lengths = pattern.Pattern;
            for (int i = 0; i < lengths.Length; i++)
            {
                if (i > 0)
                {
                    line.Append(' ');
                }
                line.Append(Number(lengths[i]));
            }
            line.Append("] 0 d\n");
            WriteRaw(line.ToString());
        }

        // Colours.

        public void SetStrokeColor(Color2 color)
        {
            // The colour object is given this canvas and chooses the stroke operator by its own
            // type.
            color.DrawStroke(this);
        }

        public void SetFillColor(Color2 color)
        {
            color.DrawFill(this);
        }

        public void Write_RG(RgbColor color)
        {
            Operator("RG", color.R, color.G, color.B);
        }

        public void Write_rg_(RgbColor color)
        {
            Operator("rg", color.R, color.G, color.B);
        }

        public void WriteFillRgb(float r, float g, float b)
        {
            Operator("rg", r, g, b);
        }

        public void Write_G(GrayColor color)
        {
            Operator("G", color.Level);
        }

        public void Write_g_(GrayColor color)
        {
            Operator("g", color.Level);
        }

        public void Write_K(CmykColor color)
        {
            Operator("K", color.C, color.M, color.Y, color.K);
        }

        public void Write_k(CmykColor color)
        {
            Operator("k", color.C, color.M, color.Y, color.K);
        }

        // Paths. Their points, like the text position of Tm, are layout coordinates (y down),
        // placed by the state SetRelativeToState set, and written as PDF coordinates.

        public void Write_m_(float x, float y)
        {
            // Only the point is converted by PdfX and PdfY; m starts a new subpath there.
            Operator("m", PdfX(x), PdfY(y));
        }

        public void Write_l_(float x, float y)
        {
            Operator("l", PdfX(x), PdfY(y));
        }

        public void Write_c(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Operator("c", PdfX(x1), PdfY(y1), PdfX(x2), PdfY(y2), PdfX(x3), PdfY(y3));
        }

        public void Write_v(float x2, float y2, float x3, float y3)
        {
            // v takes the current point as its first control point, so only the second control
            // point and the end point are passed.
            Operator("v", PdfX(x2), PdfY(y2), PdfX(x3), PdfY(y3));
        }

        public void Write_y(float x1, float y1, float x3, float y3)
        {
            // y uses the end point as its second control point, so only the first control point
            // and the end point are passed.
            Operator("y", PdfX(x1), PdfY(y1), PdfX(x3), PdfY(y3));
        }

        public void Write_re(float x, float y, float width, float height)
        {
            // (x, y) is the box's top left corner; re takes the lower left one.
            Operator("re", PdfX(x), PdfY(y + height), width, height);
        }

        public void Write_h()
        {
            WriteRaw("h\n");
        }

        public void Write_S()
        {
            WriteRaw("S\n");
        }

        public void Write_s_()
        {
            WriteRaw("s\n");
        }

        public void Write_f()
        {
            WriteRaw("f\n");
        }

        public void Write_B()
        {
            WriteRaw("B\n");
        }

        public void Write_b_()
        {
            WriteRaw("b\n");
        }

        public void Write_n()
        {
            WriteRaw("n\n");
        }

        public void Write_W()
        {
            WriteRaw("W\n");
        }

        public void SetClipRectangle(float x, float y, float width, float height)
        {
            // re adds the rectangle, W marks it as the clipping path and n ends the path without
            // painting; the clip lasts until the graphics state is restored with Q.
            Write_re(x, y, width, height);
            Write_W();
            Write_n();
        }

        // Text.

        public void Write_BT()
        {
            WriteRaw("BT\n");
            // The flag lets SetTextMode skip writing a second BT while a text object is open.
            textObjectOpen = true;
        }

        public void Write_ET()
        {
            WriteRaw("ET\n");
            // Cleared so the next SetTextMode opens a new text object.
            textObjectOpen = false;
        }

        public void Write_Tc(float spacing)
        {
            Operator("Tc", spacing);
        }

        public void SetCharacterSpacing(float spacing)
        {
            Write_Tc(spacing);
        }

        public void SetWordSpacing(float spacing)
        {
            Operator("Tw", spacing);
        }

        public void SetHorizontalScaling(float scale)
        {
            Operator("Tz", scale);
        }

        public void SetLeading(float leading)
        {
            Operator("TL", leading);
        }

        public void SetTextRise(float rise)
        {
            Operator("Ts", rise);
        }

        public void Write_Td_(float x, float y)
        {
            // Td is an offset from the start of the current line in text space, so, unlike Tm, its
            // operands are not passed through PdfX and PdfY.
            Operator("Td", x, y);
        }

        /// <summary>
        /// Text matrix that places the text's baseline start at the layout point (x, y) unrotated.
        /// </summary>
        public void Write_Tm(float x, float y)
        {
            // Identity scale and rotation; only the translation carries the converted point.
            Operator("Tm", 1f, 0f, 0f, 1f, PdfX(x), PdfY(y));
        }

        /// <summary>
        /// Shows an ASCII text as a literal string, escaping what PDF strings require.
        /// </summary>
        protected void ShowLiteral(string text)
        {
            System.Text.StringBuilder line = new System.Text.StringBuilder("(");
            foreach (char c in text)
            {
                // Parentheses and backslash get a backslash in front, and any char at or above 128
                // becomes '?': "a(b" is written as "(a\(b) Tj".
                if (c == '(' || c == ')' || c == '\\')
                {
                    line.Append('\\');
                }
                line.Append(c < 128 ? c : '?');
            }
            line.Append(") Tj\n");
            WriteRaw(line.ToString());
        }

        // XObjects.

        public virtual void Write_Do(PdfObjectBase xObject)
        {
            // Only an appearance stream keeps its own XObject list, which WriteFormEntries writes,
            // so a canvas without FormField refuses.
            if (FormField == null)
            {
                throw new NotSupportedException("This stream has no resources to name an XObject in.");
            }
            // AddXObject gives the same object the same number on every call; the first distinct
            // object is /X1.
            WriteRaw("/X" + AddXObject(xObject) + " Do\n");
        }
    }
}
