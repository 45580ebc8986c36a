namespace Core.BelleTor.Merger
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ImageCodecs;
    using PdfDictionary = PdfMerging.PdfDictionary;
    using EntryNode = PdfMerging.EntryNode;
    using PdfArray = PdfMerging.PdfArray;

    /// <summary>
    /// Represents a page collection.
    /// </summary>
    internal class PageTreeWalker : IEnumerable
    {
        MergeDocument document;
        ConditionalPdfPage[] pages;
        int pageCount;
        /// <summary>
        /// Object numbers already visited, so a page tree that refers back to itself or shares a
        /// node is walked only once.
        /// </summary>
        HashSet<int> visitedNodes = new HashSet<int>();

        /// <summary>
        /// A constructor this class.
        /// </summary>
        /// <param name="document">A Document to intialize property Document in this class.</param>
        internal PageTreeWalker(MergeDocument document)
        {
            this.document = document;
            this.ParsePageTree(document.Catalog.Pages);
        }

        /// <summary>
        /// Parses PDF pages and loads them into memory.
        /// </summary>
        /// <param name="pdfDictionary">page details</param>
        private void ParsePageTree(PdfDictionary pdfDictionary)
        {
            PdfArray kidsArray = null;
            // The array starts empty and grows while pages are added. It is trimmed to the exact
            // count when parsing ends.
            this.pages = new ConditionalPdfPage[0];
            
            for (EntryNode p = pdfDictionary.Head; p != null; p = p.Next)
            {
                switch (p.Key.GetObjectNumber())
                {
                    case 3053875:
                        // If the root dictionary has no kids entry, the array stays null and
                        // ParseKids fails on its length.
                        kidsArray = (PdfArray)p.Value.Resolve();
                        break;
                }
            }

            // create child page collections
            this.ParseKids(kidsArray, new MergedResourceNode(this.document, pdfDictionary, null));

            // Trims the doubled capacity so that the enumerator yields only real pages, with no
            // trailing null slots.
            if (this.pages.Length != this.pageCount)
                Array.Resize(ref this.pages, this.pageCount);
        }

        /// <summary>
        /// Parses PDF pages and loads them into memory.
        /// </summary>
        /// <param name="pdfKidsPagesArray">Pdf Page Array</param>
        /// <param name="parentNode">Node Details</param>
        private void ParseKids(PdfArray pdfKidsPagesArray, MergedResourceNode parentNode)
        {
            // Each kid is cast to an indirect reference. An inline dictionary in the kids array
            // would fail this cast.
            for (int i = 0; i < pdfKidsPagesArray.Length; i++)
                this.ParsePageNode(parentNode, (PdfMerging.IndirectReference)pdfKidsPagesArray[i]);
        }

        /// <summary>
        /// Parses PDF pages and loads them into memory.
        /// </summary>
        /// <param name="parentNode">Node Details</param>
        /// <param name="pdfObject">Pdf object</param>
        private void ParsePageNode(MergedResourceNode parentNode, PdfMerging.IndirectReference pdfObject)
        {
            // A node seen before is skipped, which stops cycles and duplicate pages.
            if (!this.visitedNodes.Add(pdfObject.ObjectNumber))
                return;

            PdfDictionary pageDictionary = (PdfDictionary)pdfObject.Resolve();

            for (EntryNode p = pageDictionary.Head; p != null; p = p.Next)
            {
                PdfArray kids;
                switch (p.Key.GetObjectNumber())
                {
                    // A kids entry makes the node an intermediate node at once, whatever its type
                    // says. The kids may be stored inline or by reference.
                    case 3053875:
                        PdfMerging.PdfObject2 kidsArray = p.Value;
                        if (kidsArray.PdfObjectType == PdfMerging.PdfObjectKind.Reference)
                            kids = (PdfArray)kidsArray.Resolve();
                        else
                            kids = (PdfArray)kidsArray;

                        this.ParseKids(kids, new MergedResourceNode(this.document, pageDictionary, parentNode));
                        return;
                    // A type entry that matches the page name adds a page. Any other type is
                    // treated as an intermediate node.
                    case 5479461:
                        if (((PdfMerging.NameObjectBase)p.Value).GetObjectNumber() == 4332005)
                        {
                            this.AddPage(parentNode, pdfObject.ObjectNumber);
                            return;
                        }

                        this.ParseIntermediateNode(pageDictionary, parentNode);
                        return;
                }
            }
            
            // A dictionary with neither entry but with some content is still taken as a page. An
            // empty dictionary is dropped.
            if (pageDictionary.Head != null)
                this.AddPage(parentNode, pdfObject.ObjectNumber);
        }

        /// <summary>
        /// Parses PDF pages and loads them into memory.
        /// </summary>
        /// <param name="pdfDictionary">Pdf Dictionary Object</param>
        /// <param name="parentNode">Node Details</param>
        private void ParseIntermediateNode(PdfDictionary pdfDictionary, MergedResourceNode parentNode)
        {
            for (EntryNode p = pdfDictionary.Head; p != null; p = p.Next)
            {
                if (p.Key.GetObjectNumber() == 3053875)
                {
                    // Here the kids are cast directly to an array, so a kids entry given by
                    // reference is not resolved on this path.
                    PdfArray kidsArray = (PdfArray)p.Value;
                    ParseKids(kidsArray, new MergedResourceNode(this.document, pdfDictionary, parentNode));
                    return;
                }
            }
        }

        /// <summary>
        /// Parses PDF pages and loads them into memory.
        /// </summary>
        /// <param name="parentNode">Node Details</param>
        /// <param name="objectNumber">Object number</param>
        private void AddPage(MergedResourceNode parentNode, int objectNumber)
        {
            ConditionalPdfPage tmp = this.document.IndirectObjects[objectNumber].CreatePage(this.pageCount, parentNode);
            // Capacity doubles, starting at 4. For example, 0 grows to 4, then 8, then 16, so
            // adding n pages causes about log2 n copies.
            if (this.pageCount == this.pages.Length)
                Array.Resize(ref this.pages, Math.Max(4, this.pages.Length * 2));
            this.pages[this.pageCount++] = tmp;
        }

        /// <summary>
        /// Gets the number of pages.
        /// </summary>
        public int Count
        {
            get
            {
                return this.pageCount;
            }
        }

        /// <summary>
        /// Gets a page object.
        /// </summary>
        /// <param name="index">Page index</param>
        /// <returns>Page object</returns>
        public ConditionalPdfPage this[int index]
        {
            get
            {
                return this.pages[index];
            }
        }

        /// <summary>
        /// Gets the enumerator object of page collection.
        /// </summary>
        /// <returns>Enumerator object</returns>
        public IEnumerator GetEnumerator()
        {
            return this.pages.GetEnumerator();
        }
    }
}
