using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A bookmark of the output document. Numbering: AssignObjectNumbers gives this outline the
    /// next number and its children the ones after it (pre-order), Write draws them in the same
    /// order. The child collection keeps this outline's number, which its children write as
    /// /Parent.
    /// </summary>
    internal class Outline
    {
        internal static readonly byte[] TitleKey = { (byte)'T', (byte)'i', (byte)'t', (byte)'l', (byte)'e' };
        private static readonly byte[] ParentKey = { (byte)'P', (byte)'a', (byte)'r', (byte)'e', (byte)'n', (byte)'t' };
        private static readonly byte[] PrevKey = { (byte)'P', (byte)'r', (byte)'e', (byte)'v' };
        private static readonly byte[] NextKey = { (byte)'N', (byte)'e', (byte)'x', (byte)'t' };
        private static readonly byte[] FirstKey = { (byte)'F', (byte)'i', (byte)'r', (byte)'s', (byte)'t' };
        private static readonly byte[] LastKey = { (byte)'L', (byte)'a', (byte)'s', (byte)'t' };
        private static readonly byte[] CountKey = { (byte)'C', (byte)'o', (byte)'u', (byte)'n', (byte)'t' };

        internal const int DestinationMarker = 237062808;

        private string text;
        private RgbColor color;
        private FontStyle2 style;
        private bool expanded;
        private PdfObject action;
        private OutlineCollection childOutlines;
        private OutlineCollection parent;
        private int index;
        private int objectNumber;

        internal Outline(string text, PdfObject action)
        {
            this.text = text;
            this.action = action;
        }

        internal Outline(bool expanded, FontStyle2 style, PdfObject action)
        {
            this.expanded = expanded;
            this.style = style;
            this.action = action;
        }

        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }

        public virtual RgbColor Color
        {
            get { return color; }
            set { color = value; }
        }

        public FontStyle2 Style
        {
            get { return style; }
            set { style = value; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        }

        public PdfObject Action
        {
            get { return action; }
            set { action = value; }
        }

        public OutlineCollection ChildOutlines
        {
            get
            {
                if (childOutlines == null)
                {
                    childOutlines = new OutlineCollection();
                }
                return childOutlines;
            }
        }

        internal int ObjectNumber
        {
            get { return objectNumber; }
        }

        internal void SetParent(OutlineCollection parent, int index)
        {
            this.parent = parent;
            this.index = index;
        }

        internal void AssignObjectNumbers(ref int nextNumber)
        {
            objectNumber = ++nextNumber;
            if (childOutlines != null)
            {
                childOutlines.AssignObjectNumbers(ref nextNumber);
            }
        }

        internal int CountObjects()
        {
            return 1 + (childOutlines == null ? 0 : childOutlines.CountObjects());
        }

        /// <summary>
        /// Count of the open descendants, as /Count wants it: an open outline counts its
        /// children and their visible descendants.
        /// </summary>
        internal int VisibleCount()
        {
            if (childOutlines == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Outline child in childOutlines)
            {
                count += 1 + (child.expanded ? child.VisibleCount() : 0);
            }
            return count;
        }

        internal void Write(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            WriteTitle(writer);
            writer.WriteName(ParentKey);
            writer.WriteReference(parent.ObjectNumber);
            if (index > 0)
            {
                writer.WriteName(PrevKey);
                writer.WriteReference(parent[index - 1].objectNumber);
            }
            if (index + 1 < parent.Count)
            {
                writer.WriteName(NextKey);
                writer.WriteReference(parent[index + 1].objectNumber);
            }
            if (childOutlines != null && childOutlines.Count > 0)
            {
                writer.WriteName(FirstKey);
                writer.WriteReference(childOutlines[0].objectNumber);
                writer.WriteName(LastKey);
                writer.WriteReference(childOutlines[childOutlines.Count - 1].objectNumber);
                int visible = VisibleCount();
                writer.WriteName(CountKey);
                writer.WriteNumber(expanded ? visible : -childOutlines.Count);
            }
            if (action != null)
            {
                // Destinations (Identifier DestinationMarker) write their own /Dest key; actions
                // write only their dictionary, under /A.
                if (action.Identifier != DestinationMarker)
                {
                    writer.WriteName((byte)'A');
                }
                action.Draw(writer);
            }
            WriteColor(writer);
            if (style != FontStyle2.Regular)
            {
                writer.WriteName((byte)'F');
                writer.WriteNumber((int)style);
            }
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
            if (childOutlines != null)
            {
                childOutlines.WriteItems(writer);
            }
        }

        internal virtual void WriteTitle(PdfWriter writer)
        {
            writer.WriteName(TitleKey);
            writer.WriteText(text ?? string.Empty);
        }

        internal virtual void WriteColor(PdfWriter writer)
        {
            if (color != null)
            {
                writer.WriteName((byte)'C');
                writer.WriteArrayOpen();
                writer.WriteNumber(color.R);
                writer.WriteNumber(color.G);
                writer.WriteNumber(color.B);
                writer.WriteArrayClose();
            }
        }

        internal void ApplyToGraphics(Linearization.PdfDocumentWriter documentWriter)
        {
        }
    }

    /// <summary>
    /// Destination of an outline or link: a page (1-based) and the point to show at the top left
    /// of the window, in the page's layout space (from its top left corner).
    /// </summary>
    internal class OutlineDestination : Core.BelleTor.Merger.LinkAction
    {
        private static readonly byte[] DestKey = { (byte)'D', (byte)'e', (byte)'s', (byte)'t' };
        private static readonly byte[] XyzName = { (byte)'X', (byte)'Y', (byte)'Z' };

        private readonly int pageNumber;
        private readonly float x;
        private readonly float y;

        public OutlineDestination(int pageNumber, float x, float y)
        {
            this.pageNumber = pageNumber;
            this.x = x;
            this.y = y;
            Identifier = Outline.DestinationMarker;
        }

        public int PageNumber
        {
            get { return pageNumber; }
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteName(DestKey);
            writer.WriteArrayOpen();
            writer.WriteReference(writer.GetPageObject(pageNumber));
            writer.WriteName(XyzName);
            // Like link destinations, the point is given in the page's layout space (y from the top).
            PageDimensions dimensions = writer.Document.Pages[pageNumber - 1].Dimensions;
            writer.WriteNumber(dimensions.GetPdfX(x));
            writer.WriteNumber(dimensions.GetPdfY(y));
            writer.WriteNumber0();
            writer.WriteArrayClose();
        }
    }
}

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// What an outline entry or link leads to: writes its own key (/Dest or /A) and value into the
    /// dictionary being written.
    /// </summary>
    internal abstract class LinkAction : Graphics.BelleTor.PdfObject
    {
    }
}
