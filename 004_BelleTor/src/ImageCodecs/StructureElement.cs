using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using Graphics.BelleTor;
using PdfMerging;
using Units;

namespace ImageCodecs;

/// <summary>
/// A structure element read from the structure tree of a document being merged. It keeps the
/// source element's type, text entries, kids (/K), page (/Pg) and parent (/P); StructureAnnotationBuilder
/// turns its kids into marked-content and object references, and the merged annotations and form
/// fields bind themselves to it (OnEvent) when they are written. It is drawn like any other
/// structure element, with its page resolved to the output page that copies the source page.
/// </summary>
internal class StructureElement : global::Graphics.BelleTor.StructureElement
{
        private static readonly int TypeKey = NameObjectBase.ComputeKey("S");
        private static readonly int ParentKey = NameObjectBase.ComputeKey("P");
        private static readonly int KidsKey = NameObjectBase.ComputeKey("K");
        private static readonly int PageKey = NameObjectBase.ComputeKey("Pg");
        private static readonly int TitleKey = NameObjectBase.ComputeKey("T");
        private static readonly int LanguageKey = NameObjectBase.ComputeKey("Lang");
        private static readonly int AlternateTextKey = NameObjectBase.ComputeKey("Alt");
        private static readonly int ActualTextKey = NameObjectBase.ComputeKey("ActualText");
        private static readonly int ExpansionKey = NameObjectBase.ComputeKey("E");
        private static readonly int IdKey = NameObjectBase.ComputeKey("ID");

        private readonly string sType;
        private readonly PdfObject2 kValue;
        private IndirectReference pageReferenceObject;
        private readonly int parentObjectNumber = -1;
        private int elementDrawOrder = -1;
        private int[] structParentNumber;
        private bool toInclude;

        /// <summary>
        /// Reads the element's entries from its source dictionary. documentIndex tells which of the
        /// merged documents the element comes from.
        /// </summary>
        internal StructureElement(PdfDictionary dictionary, int documentIndex)
        {
                for (EntryNode entry = dictionary.Head; entry != null; entry = entry.Next)
                {
                        int key = entry.Key.GetObjectNumber();
                        if (key == TypeKey)
                        {
                                sType = entry.Value.GetName();
                        }
                        else if (key == KidsKey)
                        {
                                kValue = entry.Value;
                        }
                        else if (key == PageKey)
                        {
                                pageReferenceObject = entry.Value as IndirectReference;
                        }
                        else if (key == ParentKey)
                        {
                                IndirectReference parentReference = entry.Value as IndirectReference;
                                if (parentReference != null)
                                {
                                        parentObjectNumber = parentReference.ObjectNumber;
                                }
                        }
                        else if (key == TitleKey)
                        {
                                Title = GetText(entry.Value);
                        }
                        else if (key == LanguageKey)
                        {
                                Language = GetText(entry.Value);
                        }
                        else if (key == AlternateTextKey)
                        {
                                AlternateText = GetText(entry.Value);
                        }
                        else if (key == ActualTextKey)
                        {
                                ActualText = GetText(entry.Value);
                        }
                        else if (key == ExpansionKey)
                        {
                                Abbreviation = GetText(entry.Value);
                        }
                        else if (key == IdKey)
                        {
                                Identifier = GetText(entry.Value);
                        }
                }
                if (sType != null)
                {
                        SetTagType(new StructureTagName(sType));
                }
        }

        /// <summary>
        /// The source /S entry, the element's structure type.
        /// </summary>
        internal string SType
        {
                get { return sType; }
        }

        /// <summary>
        /// The source /K entry, unresolved.
        /// </summary>
        internal PdfObject2 KValue
        {
                get { return kValue; }
        }

        /// <summary>
        /// The page the element's content is on: its own /Pg, else its parent's.
        /// </summary>
        internal IndirectReference PageReferenceObject
        {
                get { return pageReferenceObject; }
        }

        /// <summary>
        /// The object number of the source /P entry, or -1.
        /// </summary>
        internal int ParentObjectNumber
        {
                get { return parentObjectNumber; }
        }

        /// <summary>
        /// The position of the element among its parent's kids, or -1 when it was not set.
        /// </summary>
        internal int ElementDrawOrder
        {
                get { return elementDrawOrder; }
                set { elementDrawOrder = value; }
        }

        internal int[] StructParentNumber
        {
                get { return structParentNumber; }
                set { structParentNumber = value; }
        }

        /// <summary>
        /// True when the element's page is one of the pages being merged.
        /// </summary>
        internal override bool ToInclude
        {
                get { return toInclude; }
        }

        /// <summary>
        /// Hangs the element under parent and decides whether it belongs to the merged page range
        /// (pages firstPage to firstPage + pageCount - 1, one-based). An element without a page of
        /// its own takes its parent's page; one without any page is included.
        /// </summary>
        internal void Initialize(StructureElement parent, int firstPage, int pageCount, PdfPage outputPage)
        {
                Parent = parent;
                if (pageReferenceObject == null && parent != null)
                {
                        pageReferenceObject = parent.PageReferenceObject;
                }
                if (pageReferenceObject != null && pageReferenceObject.IndirectObject != null && pageReferenceObject.IndirectObject.GetPage() != null)
                {
                        int pageIndex = pageReferenceObject.IndirectObject.GetPage().PageIndex;
                        toInclude = pageIndex >= firstPage - 1 && pageIndex < pageCount + (firstPage - 1);
                }
                else
                {
                        toInclude = parent == null || parent.ToInclude;
                }
        }

        /// <summary>
        /// Adds a marked-content or object reference to the element's kids. A kid that could not be
        /// read (null) adds nothing.
        /// </summary>
        internal void AddKid(StructureItem kid)
        {
                if (kid != null)
                {
                        KEntryList.Add(kid);
                }
        }

        /// <summary>
        /// Called when an annotation or widget that belongs to this element is written: the first
        /// object reference of the annotation's source page that has no object yet now points at it.
        /// </summary>
        internal override void OnEvent(PdfObjectBase annotation, int index)
        {
                for (int i = 0; i < KEntryList.Count; i++)
                {
                        XObjectReference reference = KEntryList[i] as XObjectReference;
                        if (reference != null && reference.XObjectStructParent == null && reference.MatchesPage(index))
                        {
                                reference.XObjectStructParent = annotation;
                                reference.ToInclude = true;
                                return;
                        }
                }
        }

        /// <summary>
        /// Binds the element to the struct-parent key of the output page that copies its source
        /// page, then writes it.
        /// </summary>
        public override void Draw(PdfWriter writer)
        {
                if (pageReferenceObject != null && pageReferenceObject.IndirectObject != null)
                {
                        ConditionalPdfPage page = pageReferenceObject.IndirectObject.GetPage();
                        for (int i = 0; page != null && i < writer.Document.Pages.Count; i++)
                        {
                                if (writer.Document.Pages[i].PdfPage == page)
                                {
                                        Page = writer.Document.Pages[i].StructParent;
                                        break;
                                }
                        }
                }
                base.Draw(writer);
        }

        private static string GetText(PdfObject2 value)
        {
                StringObjectBase text = value.Resolve() as StringObjectBase;
                return text == null ? null : text.GetText();
        }
}
