using System.Threading;
using Core.BelleTor.IO;
using ImageCodecs;
using Core.BelleTor.Text.OpenTypeFontTables;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Base of the objects a PdfWriter serializes as indirect objects (resources, fonts,
    /// annotations, streams …). Each instance has a unique Uid, by which ResourceRegistry keeps one
    /// object number per object. The static byte arrays are the PDF names the subclasses share.
    /// </summary>
    internal abstract class PdfObjectBase
    {
        private static int lastUid;

        private readonly int uid = Interlocked.Increment(ref lastUid);

        private int originalObjectNumber;

        private int structParent = -1;

        private int fontNameHash;

        public abstract void Draw(PdfWriter writer);

        /// <summary>
        /// How an annotation or form field is output (flattened, removed, kept); Inherit takes the
        /// document's setting.
        /// </summary>
        internal virtual global::BelleTor.Forms.OutputMode OutputBase
        {
            get { return global::BelleTor.Forms.OutputMode.Inherit; }
        }

        internal int Uid
        {
            get { return uid; }
        }

        /// <summary>
        /// Number of the object in the file it was read from, 0 for a new object.
        /// </summary>
        internal virtual int OriginalObjectNumber
        {
            get { return originalObjectNumber; }
            set { originalObjectNumber = value; }
        }

        /// <summary>
        /// How many consecutive object numbers Draw uses.
        /// </summary>
        public virtual int RequiredPdfObjects
        {
            get { return 1; }
        }

        public virtual ResourceKind ResourceType
        {
            get { return ResourceKind.Default; }
        }

        internal virtual bool IsStructParentRequired
        {
            get { return false; }
        }

        internal virtual int StructParent
        {
            get { return structParent; }
            set { structParent = value; }
        }

        internal virtual bool AnnotationFormField
        {
            get { return false; }
        }

        internal virtual bool FontParsed
        {
            get { return false; }
            set { }
        }

        internal virtual int FontNameHash
        {
            get { return fontNameHash; }
            set { fontNameHash = value; }
        }

        internal virtual FontResourceKind? FontType
        {
            get { return null; }
        }

        internal virtual OutlineKind? GetOutlineType()
        {
            return null;
        }

        internal virtual string GetFontName()
        {
            return null;
        }

        private static byte[] Name(string name)
        {
            return System.Text.Encoding.ASCII.GetBytes(name);
        }

        internal static readonly byte[] TypeKey = Name("Type");
        internal static readonly byte[] TypeName = TypeKey;
        internal static readonly byte[] TypeText = TypeKey;
        internal static readonly byte[] TypeKeyName = TypeKey;
        internal static readonly byte[] Type = TypeKey;
        internal static readonly byte[] TypeLabel = TypeKey;

        internal static readonly byte[] SubtypeKey = Name("Subtype");
        internal static readonly byte[] SubtypeName = SubtypeKey;
        internal static readonly byte[] SubtypeKeyName = SubtypeKey;
        internal static readonly byte[] Subtype = SubtypeKey;
        internal static readonly byte[] SubtypeLabel = SubtypeKey;

        internal static readonly byte[] LengthKey = Name("Length");
        internal static readonly byte[] LengthName = LengthKey;
        internal static readonly byte[] LengthText = LengthKey;

        internal static readonly byte[] FilterKey = Name("Filter");
        internal static readonly byte[] FilterName = FilterKey;
        internal static readonly byte[] FilterText = FilterKey;
        internal static readonly byte[] StreamFilterName = FilterKey;

        internal static readonly byte[] FlateDecodeName = Name("FlateDecode");
        internal static readonly byte[] FilterValue = FlateDecodeName;

        internal static readonly byte[] Font = Name("Font");
        internal static readonly byte[] FontName = Font;
        internal static readonly byte[] FontTypeName = Font;
        internal static readonly byte[] FontLabel = Font;

        internal static readonly byte[] XObjectName = Name("XObject");

        internal static readonly byte[] FormName = Name("Form");

        internal static readonly byte[] IdentityText = Name("Identity");
    }
}
