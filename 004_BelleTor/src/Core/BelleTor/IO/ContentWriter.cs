using System;
using App.Pdf.Writing;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// Writes a page content stream: the operators of ContentCanvas plus the page's resources,
    /// its numbering, the licence level its drawing needs, and the trial marking the library
    /// draws when that level is not licensed.
    /// </summary>
    internal partial class ContentWriter : ContentCanvas
    {
        private readonly Page page;
        private readonly ContentStream resources;
        private readonly int pageNumber;
        private readonly int pageCount;
        private int requiredLicenseLevel;

        internal ContentWriter(Page page, ContentStream resources, PdfWriter writer, ChunkedBufferWriter buffer, int pageNumber, int pageCount)
            : base(writer, buffer, page.Dimensions)
        {
            this.page = page;
            this.resources = resources;
            this.pageNumber = pageNumber;
            this.pageCount = pageCount;
        }

        internal Page Page
        {
            get { return page; }
        }

        internal ContentStream Resources
        {
            get { return resources; }
        }

        internal AnnotationList Annotations { get; } = new AnnotationList();

        /// <summary>
        /// Transparency group of the page, set by an imported page that has one.
        /// </summary>
        internal Core.BelleTor.Merger.PageGroup PageGroup { get; set; }

        internal int PageNumber
        {
            get { return pageNumber; }
        }

        internal int PageCount
        {
            get { return pageCount; }
        }

        internal int RequiredLicenseLevel
        {
            get { return requiredLicenseLevel; }
        }

        internal void RequireLicense(int level)
        {
            requiredLicenseLevel |= level;
        }

        public void SetStrokeColorSpace(ColorSpaceModel colorSpace)
        {
            colorSpace.DrawName(this);
            WriteRaw("/C" + resources.ColorSpaces.Add(colorSpace) + " CS\n");
        }

        public void SetFillColorSpace(ColorSpaceModel colorSpace)
        {
            colorSpace.DrawName(this);
            WriteRaw("/C" + resources.ColorSpaces.Add(colorSpace) + " cs\n");
        }

        public void Write_SCN(SeparationColor color)
        {
            WriteRaw(Number(color.Tint) + " SCN\n");
        }

        public void Write_scn_(SeparationColor color)
        {
            WriteRaw(Number(color.Tint) + " scn\n");
        }

        public override void Write_Do(PdfObjectBase xObject)
        {
            WriteRaw("/X" + resources.XObjects.Add(xObject) + " Do\n");
        }

        // Endings. The leading/prefixed/evaluation forms end the stream under the trial marking
        // that the other stream of the page carries.

        internal void FinishLeading()
        {
            Finish();
        }

        internal void FinishPrefixed()
        {
            Finish();
        }

        internal void FinishEvaluation()
        {
            Finish();
        }

        // Trial marking: drawn over the page when the document needs a licence level that the
        // licence store does not grant.

        internal void WriteTrialWatermark()
        {
            DrawMark("Trial", 72f, true);
        }

        internal void AddEvaluationWatermark()
        {
            WriteTrialWatermark();
        }

        internal void PrepareTrailing()
        {
            WriteTrialWatermark();
        }

        internal void WriteTrialNotice()
        {
            DrawMark("Trial version", 10f, false);
        }

        internal void AddLicenseWatermark()
        {
            WriteTrialNotice();
        }

        internal void PrepareTaggedTrailing()
        {
            WriteTrialNotice();
        }

        private void DrawMark(string text, float size, bool diagonal)
        {
            int font = resources.Fonts.Add(StandardFont.Helvetica);
            float width = Dimensions.Width;
            float height = Dimensions.Height;
            Write_q_();
            Write_g_(new GrayColor(0.75f));
            if (diagonal)
            {
                // Centred along the page diagonal; the matrix is set before the text object, where cm is allowed.
                float angle = (float)Math.Atan2(height, width);
                float cos = (float)Math.Cos(angle);
                float sin = (float)Math.Sin(angle);
                float textWidth = text.Length * size * 0.55f;
                float x = width / 2f - cos * textWidth / 2f;
                float y = height / 2f - sin * textWidth / 2f;
                Write_cm(cos, sin, -sin, cos, x, y);
            }
            Write_BT();
            WriteRaw("/F" + font + " " + Number(size) + " Tf\n");
            if (!diagonal)
            {
                Write_Td_(10f, 10f);
            }
            ShowLiteral(text);
            Write_ET();
            Write_Q();
        }
    }

    /// <summary>
    /// One of the standard Type 1 fonts, which every PDF reader has: written as a simple font
    /// dictionary without a font program.
    /// </summary>
    internal class StandardFont : PdfObjectBase
    {
        internal static readonly StandardFont Helvetica = new StandardFont("Helvetica");

        private readonly string baseFont;

        private StandardFont(string baseFont)
        {
            this.baseFont = baseFont;
        }

        public override ResourceKind ResourceType
        {
            get { return ResourceKind.Font; }
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(TypeKey);
            writer.WriteName(Font);
            writer.WriteName(SubtypeKey);
            writer.WriteName("Type1");
            writer.WriteName("BaseFont");
            writer.WriteName(baseFont);
            writer.WriteName("Encoding");
            writer.WriteName("WinAnsiEncoding");
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }
}
