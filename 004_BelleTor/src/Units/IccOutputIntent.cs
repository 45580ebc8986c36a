using Core.BelleTor.IO;
using Graphics.BelleTor;
using PdfMerging;

namespace Units
{
    /// <summary>
    /// An output intent taken over from an existing document: its dictionary is written back
    /// unchanged, and its /S subtype tells the conformance (GTS_PDFA1 is PDF/A, anything else PDF/X).
    /// </summary>
    internal class IccOutputIntent : OutputIntent
    {
        private static readonly int SubtypeKey = NameObjectBase.ComputeKey("S");
        private readonly PdfDictionary dictionary;

        internal IccOutputIntent(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal override PdfConformance Version
        {
            get
            {
                PdfObject2 value = dictionary.FindValue(SubtypeKey);
                NameObjectBase subtype = value == null ? null : value.Resolve() as NameObjectBase;
                if (subtype != null && subtype.GetName() == "GTS_PDFA1")
                {
                    return PdfConformance.PDF_A;
                }
                return PdfConformance.PDF_X;
            }
        }

        internal override void Write(PdfWriter writer)
        {
            dictionary.WriteTo(writer);
        }
    }
}
