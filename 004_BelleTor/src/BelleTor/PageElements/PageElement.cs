/*
 * Abstract base for drawable page elements that carry an accessibility structure tag and an order
 * number. ApplyTagging gives an untagged element a structure tag chosen by its element kind; on
 * later calls it re-parents the existing tag, or when parentFragment is set, turns it into an
 * artifact or rebuilds it from the previous element's tag. Draw only checks that a document with
 * tagging enabled has the universal accessibility license.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	internal abstract class PageElement : DocumentElement
    {
        /// <summary>
        /// Null until ApplyTagging assigns one; it may also hold a non-structure tag such as
        /// Artifact.
        /// </summary>
        private PdfDocumentHelper tag;
        private int tagOrder;

        protected PageElement()
        {
        }

        public virtual PdfDocumentHelper Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public virtual int TagOrder
        {
            get { return tagOrder; }
            set { tagOrder = value; }
        }

        /// <summary>
        /// The first branch runs when no tag exists yet; the second adjusts an existing tag, and
        /// previousTag must then be a non-null StructureElement for the parentFragment path.
        /// </summary>
        internal void ApplyTagging(StructureElement parentTag, bool parentFragment, StructureElement previousTag, bool prevParentFragment)
        {
            if (tag == null)
            {
                StructureElement structureTag = null;
                // Text-like kinds map to Paragraph, images, charts, shapes, barcodes and circles
                // to Figure, and both table kinds to Table; any kind not listed leaves the tag
                // null and the method returns untagged.
                switch (PageElementType)
                {
                    case (int)PageElementKind.Paragraph:
                        structureTag = PdfDocumentHelper.Paragraph;
                        break;
                    case (int)PageElementKind.WrappableText:
                        structureTag = PdfDocumentHelper.Paragraph;
                        break;
                    case (int)PageElementKind.PdfPageContentCollection:
                        structureTag = PdfDocumentHelper.Paragraph;
                        break;
                    case (int)PageElementKind.Image:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.Table:
                        structureTag = PdfDocumentHelper.Table;
                        break;
                    case (int)PageElementKind.WrappableTable:
                        structureTag = PdfDocumentHelper.Table;
                        break;
                    case (int)PageElementKind.BarcodeXL:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.PieChartXL:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.BarChartXL:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.LineChartXL:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.Shape:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.ShapeLine:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.Form:
                        structureTag = PdfDocumentHelper.Form;
                        break;
                    case (int)PageElementKind.StickyNote:
                        structureTag = PdfDocumentHelper.Note;
                        break;
                    case (int)PageElementKind.Link:
                        structureTag = PdfDocumentHelper.Link;
                        break;
                    case (int)PageElementKind.Circle:
                        structureTag = PdfDocumentHelper.Figure;
                        break;
                    case (int)PageElementKind.Html:
                        structureTag = PdfDocumentHelper.Html;
                        break;
                }
                if (structureTag == null)
                {
                    return;
                }
                tag = structureTag;
                structureTag.IncludeDefaultAttributes = true;
                structureTag.Order = tagOrder;
                structureTag.Parent = parentTag;
            }
            else
            {
                // Non-structure tags are left as they are. When the previous element was also a
                // fragment and this tag already hangs under parentTag, it is replaced by an
                // Artifact.
                if (parentFragment)
                {
                    if (!tag.IsStructureElement())
                    {
                        return;
                    }
                    if (prevParentFragment && ((StructureElement)tag).Parent == parentTag)
                    {
                        tag = PdfDocumentHelper.Artifact;
                        return;
                    }
                    // The new tag is cloned from previousTag, not from this element's own tag.
                    StructureElement nTag = (StructureElement)previousTag.Clone();
                    // Clear is applied after the Copy() results are swapped in, so it acts on
                    // those results.
                    if (nTag.GetAttributeLists() != null)
                    {
                        nTag.SetAttributeLists(nTag.AttributeLists.Copy());
                        nTag.AttributeLists.Clear();
                    }
                    if (nTag.GetClasses() != null)
                    {
                        nTag.SetClasses(nTag.Classes.Copy());
                        nTag.Classes.Clear();
                    }
                    // Clones each ancestor while walking up, then attaches parentTag at the top;
                    // for example, nTag→A→B becomes nTag→A'→B'→parentTag.
                    StructureElement pTag = nTag;
                    while (pTag.Parent != null)
                    {
                        pTag.Parent = (StructureElement)pTag.Parent.Clone();
                        pTag = pTag.Parent;
                    }
                    pTag.Parent = parentTag;
                    nTag.KEntryList = null;
                    //KEntryList is need to be reset.
                    tag = nTag;
                }
                else
                {
                    // Without a fragment, the tag chain is kept and parentTag is attached above
                    // its topmost ancestor; for example, tag→A becomes tag→A→parentTag.
                    if (!tag.IsStructureElement())
                    {
                        return;
                    }
                    StructureElement pTag = (StructureElement)tag;
                    while (pTag.Parent != null)
                    {
                        pTag = pTag.Parent;
                    }
                    pTag.Parent = parentTag;
                }
            }
        }

        internal override bool IsTaggableElement => true;

        /// <summary>
        /// A document-level tag triggers the license requirement for every drawn element.
        /// </summary>
        public override void Draw(ContentWriter writer)
        {
            if (writer.Document.Tag != null)
            {
                writer.Document.RequireLicense(LicensedFeatures.UniversalAccessibility);
            }
        }
    }
}
