using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
    /// <summary>
    /// How colours painted are blended with those below (the /BM of a graphics state).
    /// </summary>
    internal enum BlendMode
    {
        Normal
    }

    /// <summary>
    /// An external graphics state (/ExtGState) an appearance selects with gs.
    /// </summary>
    internal abstract class GraphicsState : PdfObjectBase
    {
        private static readonly byte[] ExtGStateName = System.Text.Encoding.ASCII.GetBytes("ExtGState");

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(TypeKey);
            writer.WriteName(ExtGStateName);
            WriteEntries(writer);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        protected abstract void WriteEntries(PdfWriter writer);

        /// <summary>
        /// The stroking (CA) and non-stroking (ca) opacity, 0 to 1, and the blend mode.
        /// </summary>
        internal class OpacityState : GraphicsState
        {
            private readonly float strokeOpacity;
            private readonly float fillOpacity;
            private readonly BlendMode blendMode;

            internal OpacityState(float strokeOpacity, float fillOpacity, BlendMode blendMode)
            {
                this.strokeOpacity = strokeOpacity;
                this.fillOpacity = fillOpacity;
                this.blendMode = blendMode;
            }

            protected override void WriteEntries(PdfWriter writer)
            {
                writer.WriteName("CA");
                writer.WriteNumber(strokeOpacity);
                writer.WriteName("ca");
                writer.WriteNumber(fillOpacity);
                writer.WriteName("BM");
                writer.WriteName(blendMode.ToString());
            }
        }
    }

    /// <summary>
    /// The graphics states an appearance stream uses, named /GS1, /GS2 … in its resources.
    /// </summary>
    internal class GraphicsStateCollection : AppearanceResourceList
    {
        internal GraphicsStateCollection() : base("ExtGState", "GS")
        {
        }
    }

    /// <summary>
    /// The XObjects (images, forms) an appearance stream uses, named /X1, /X2 … in its resources.
    /// </summary>
    internal class XObjectCollection : AppearanceResourceList
    {
        internal XObjectCollection() : base("XObject", "X")
        {
        }
    }

    /// <summary>
    /// Resources of one kind that an appearance stream names: Add writes the name of a resource
    /// into the stream, WriteTo the resource dictionary of the kind.
    /// </summary>
    internal abstract class AppearanceResourceList
    {
        private readonly System.Collections.Generic.List<PdfObjectBase> resources = new System.Collections.Generic.List<PdfObjectBase>();
        private readonly string kind;
        private readonly string prefix;

        protected AppearanceResourceList(string kind, string prefix)
        {
            this.kind = kind;
            this.prefix = prefix;
        }

        /// <summary>
        /// Writes the resource's name (/GS1 …) at the current end of the canvas's stream.
        /// </summary>
        internal void Add(PdfObjectBase resource, ContentCanvas canvas)
        {
            int index = resources.IndexOf(resource);
            if (index < 0)
            {
                resources.Add(resource);
                index = resources.Count - 1;
            }
            byte[] name = System.Text.Encoding.ASCII.GetBytes("/" + prefix + (index + 1));
            canvas.Buffer.ReserveSpace(name.Length).WriteBytes(name);
        }

        /// <summary>
        /// The kind's entry of a resource dictionary: /ExtGState &lt;&lt; /GS1 n 0 R … &gt;&gt;.
        /// </summary>
        internal void WriteTo(PdfWriter writer)
        {
            writer.WriteName(kind);
            writer.WriteDictionaryOpen();
            for (int i = 0; i < resources.Count; i++)
            {
                writer.WriteName(prefix + (i + 1));
                writer.WriteReference(resources[i]);
            }
            writer.WriteDictionaryClose();
        }
    }
}
