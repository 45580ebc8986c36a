using Graphics.BelleTor;
using ImageCodecs;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// A page of an opened PDF: its dictionary, with the attributes it inherits from the page
    /// tree (resources, boxes, rotation) resolved through its MergedResourceNode.
    /// </summary>
    internal class ConditionalPdfPage
    {
        private static readonly int TextSubtypeKey = NameObjectBase.ComputeKey("Text");

        private readonly PdfDictionary dictionary;
        private readonly int objectNumber;
        private readonly int pageIndex;
        private readonly MergedResourceNode node;
        private PdfObject2 contents;
        private PageAnnotations annotations;
        private PdfArray annotationArray;
        private PdfDictionary additionalActions;
        private PdfDictionary pageGroup;
        private string tabs;
        private int rotation = -1;
        private bool includesStructParent;

        internal ConditionalPdfPage(PdfDictionary dictionary, int objectNumber, int pageIndex, MergedResourceNode node)
        {
            this.dictionary = dictionary;
            this.objectNumber = objectNumber;
            this.pageIndex = pageIndex;
            // The page's own level of the page tree: its boxes and resources, falling back to its parents'.
            this.node = new MergedResourceNode(node.PdfDocument, dictionary, node);
            for (EntryNode entry = dictionary.Head; entry != null; entry = entry.Next)
            {
                switch (entry.Key.GetName())
                {
                    case "Contents":
                        contents = entry.Value;
                        entry.Include = false;
                        break;
                    case "Rotate":
                        rotation = ((NumberObjectBase)entry.Value.Resolve()).GetIntValue();
                        entry.Include = false;
                        break;
                    case "Annots":
                        annotationArray = entry.Value.Resolve() as PdfArray;
                        entry.Include = false;
                        break;
                    case "AA":
                        additionalActions = entry.Value.Resolve() as PdfDictionary;
                        entry.Include = false;
                        break;
                    case "Tabs":
                        tabs = ((NameObjectBase)entry.Value.Resolve()).GetName();
                        entry.Include = false;
                        break;
                    case "Group":
                        pageGroup = entry.Value.Resolve() as PdfDictionary;
                        break;
                    case "StructParents":
                        includesStructParent = true;
                        entry.Include = false;
                        break;
                    case "Type":
                    case "Parent":
                    case "Resources":
                    case "MediaBox":
                    case "CropBox":
                        entry.Include = false;
                        break;
                }
            }
        }

        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// 0-based position of the page in its document.
        /// </summary>
        internal int PageIndex
        {
            get { return pageIndex; }
        }

        internal int PageObjectNumber
        {
            get { return objectNumber; }
        }

        internal MergeDocument PdfDocument
        {
            get { return node.PdfDocument; }
        }

        internal PdfObject2 Contents
        {
            get { return contents; }
        }

        internal PageResources Resources
        {
            get { return node.GetPageResources(); }
        }

        internal PageBoxes Dimensions
        {
            get { return node.GetFontSet(); }
        }

        internal PageDimensions GetDimensions()
        {
            return Dimensions.ToPageDimensions();
        }

        /// <summary>
        /// The page's own /Rotate, else the inherited one.
        /// </summary>
        internal int GetRotation()
        {
            return rotation >= 0 ? rotation : node.GetNameIndex();
        }

        internal PageAnnotations Annotations
        {
            get
            {
                if (annotations == null && annotationArray != null)
                {
                    annotations = new PageAnnotations(PdfDocument.IndirectObjects, annotationArray, this);
                }
                return annotations;
            }
        }

        internal PdfDictionary PageAdditionalAction
        {
            get { return additionalActions; }
        }

        /// <summary>
        /// The page's transparency group (/Group), null when it has none.
        /// </summary>
        internal PdfDictionary PageGroup
        {
            get { return pageGroup; }
        }

        internal string Tabs
        {
            get { return tabs; }
        }

        internal bool IncludesStructParent
        {
            get { return includesStructParent; }
        }

        internal int MCIDValue { get; set; }

        /// <summary>
        /// Entries of the page dictionary that are copied as they are; none beyond those the
        /// page writes itself.
        /// </summary>
        internal PdfDictionary GetAdditionalData()
        {
            return null;
        }

        /// <summary>
        /// Licence level that importing this page needs. The level table of the licence store is
        /// not in this source tree; importing is a licensed (merger) feature, so it asks for the
        /// lowest level, and an unlicensed run takes the trial path.
        /// </summary>
        internal int GetRequiredLicenseLevel()
        {
            return 1;
        }

        /// <summary>
        /// True for a note (/Subtype /Text) annotation, which MergedAnnotation2 handles.
        /// </summary>
        internal static bool IsAlternateAnnotation(PdfDictionary annotation)
        {
            for (EntryNode entry = annotation.Head; entry != null; entry = entry.Next)
            {
                if (entry.Key.GetObjectNumber() == 332800284)
                {
                    NameObjectBase subtype = entry.Value.Resolve() as NameObjectBase;
                    return subtype != null && subtype.GetObjectNumber() == TextSubtypeKey;
                }
            }
            return false;
        }
    }
}
