/*
 * Builds a flat list of structure elements for a range of merged pages from a structure tree kids
 * value, then attaches the marked content and object references that fall in that range.
 * BuildFromPage stores the output page and page window and adds the top-level elements.
 * BuildChildElements then walks the list while appending children to its end, so each appended
 * element is processed in turn. Leaf values go through AddContentItem and AddReference, which link
 * matching annotations and form fields to their element and drop content outside the window tested
 * by IsPageInRange.
 */
using Core.BelleTor.Merger;
using BelleTor.Merger.Forms;
using ceTe.BelleTor.Merger.Parser;
using PdfMerging;
using Units;

namespace ImageCodecs;

internal class StructureAnnotationBuilder : StructureElementCollection
{
        /// <summary>
        /// Count of stored elements and the next free SetElement index; it is never reset, so a
        /// later BuildFromPage call appends after earlier elements.
        /// </summary>
        private int elementCount;

        /// <summary>
        /// targetPage, firstPage and pageCount are set by BuildFromPage and read by
        /// BuildChildElements and IsPageInRange, so those only make sense after it.
        /// </summary>
        private global::Graphics.BelleTor.PdfPage targetPage;

        private int firstPage;

        private int pageCount;

        private int documentIndex;

        /// <summary>
        /// Write-only; passed to each StructureElement this class creates, so it must be set before
        /// BuildFromPage.
        /// </summary>
        internal int DocumentIndex
        {
                set
                {
                        documentIndex = value;
                }
        }

        /// <summary>
        /// Stores the output page, the first page of the window and the page count, turns
        /// kidsObject into top-level elements, and then expands them.
        /// </summary>
        internal void BuildFromPage(PdfObject2 kidsObject, global::Graphics.BelleTor.PdfPage outputPage, int outputCurrentPage, int totalPages)
        {
                targetPage = outputPage;
                firstPage = outputCurrentPage;
                pageCount = totalPages;
                PdfArray kidsArray = null;
                PdfObject2 resolved = null;
                StructureElement element = null;
                // An indirect kids value may resolve to one element dictionary, which is added
                // directly, or to an array handled by the loop below; any other resolved kind adds
                // nothing at this level.
                if (kidsObject.PdfObjectType == PdfObjectKind.IndirectReference)
                {
                        resolved = kidsObject.Resolve();
                        if (resolved != null)
                        {
                                if (resolved.PdfObjectType == PdfObjectKind.Dictionary)
                                {
                                        element = new StructureElement((PdfDictionary)resolved, documentIndex);
                                        // The element takes the object number of the reference
                                        // that pointed to it, and top-level elements get a null
                                        // parent.
                                        element.ObjectNumber = ((IndirectReference)kidsObject).ObjectNumber;
                                        element.Initialize(null, outputCurrentPage, totalPages, outputPage);
                                        // SetElement stores at the current count, which then moves
                                        // on by one.
                                        SetElement(elementCount++, element);
                                }
                                else if (resolved.PdfObjectType == PdfObjectKind.Array)
                                {
                                        kidsArray = (PdfArray)kidsObject.Resolve();
                                }
                        }
                }
                else if (kidsObject.PdfObjectType == PdfObjectKind.Array)
                {
                        kidsArray = (PdfArray)kidsObject;
                }
                if (kidsArray != null)
                {
                        // Only array items that are indirect references to dictionaries become
                        // elements, and other items are skipped. The draw order is the item's
                        // source position, so the fourth item gets 3 even if earlier items were
                        // skipped.
                        for (int i = 0; i < kidsArray.Length; i++)
                        {
                                if (kidsArray[i].PdfObjectType == PdfObjectKind.IndirectReference)
                                {
                                        if (kidsArray[i].Resolve() != null && kidsArray[i].Resolve().PdfObjectType == PdfObjectKind.Dictionary)
                                        {
                                                element = new StructureElement((PdfDictionary)((IndirectReference)kidsArray[i]).Resolve(), documentIndex);
                                                element.ObjectNumber = ((IndirectReference)kidsArray[i]).ObjectNumber;
                                                element.Initialize(null, outputCurrentPage, totalPages, outputPage);
                                                SetElement(elementCount++, element);
                                                element.ElementDrawOrder = i;
                                        }
                                }
                        }
                }
                // Children and content are expanded only after every top-level element is in the
                // list.
                BuildChildElements();
        }

        /// <summary>
        /// Attaches one kid value to structElem by its kind. A number is a marked-content id on the
        /// element's page, and a dictionary may be a marked-content or object reference. An
        /// indirect reference is resolved and handled again, and anything else, null included, adds
        /// a null kid.
        /// </summary>
        private void AddContentItem(StructureElement structElem, PdfObject2 indirectObject, int displayOrder)
        {
                // A number needs the element's whole page chain; if any link is missing, nothing
                // is added.
                if (indirectObject != null && indirectObject.PdfObjectType == PdfObjectKind.Number)
                {
                        NumberObjectBase number = indirectObject as NumberObjectBase;
                        if (structElem.PageReferenceObject != null && structElem.PageReferenceObject.IndirectObject != null && structElem.PageReferenceObject.IndirectObject.Reference != null)
                        {
                                // The page keeps the highest id seen: with MCIDValue 4, a kid of 7
                                // raises it to 7 while a kid of 2 leaves it at 4. This happens
                                // even when the page lies outside the window and the kid is
                                // dropped.
                                if (structElem.PageReferenceObject.IndirectObject.GetPage().MCIDValue < number.GetIntValue())
                                {
                                        structElem.PageReferenceObject.IndirectObject.GetPage().MCIDValue = number.GetIntValue();
                                }
                                XObjectAnnotation contentReference = new XObjectAnnotation(structElem.PageReferenceObject, number);
                                contentReference.Mcid = number.GetIntValue();
                                // Only content on pages inside the merged window is attached, and
                                // only then is its draw order set.
                                if (IsPageInRange(structElem.PageReferenceObject.IndirectObject.GetPage().PageIndex))
                                {
                                        structElem.AddKid(contentReference);
                                        contentReference.ElementDrawOrder = displayOrder;
                                }
                        }
                }
                else if (indirectObject != null && indirectObject.PdfObjectType == PdfObjectKind.Dictionary)
                {
                        // A dictionary of type 0, neither marked-content nor object reference,
                        // adds nothing here.
                        int num = GetReferenceType((PdfDictionary)indirectObject);
                        switch (num)
                        {
                        case 1:
                                AddReference((PdfDictionary)indirectObject, 1, structElem, displayOrder);
                                break;
                        case 2:
                                AddReference((PdfDictionary)indirectObject, 2, structElem, displayOrder);
                                break;
                        }
                }
                else if (indirectObject != null && indirectObject.PdfObjectType == PdfObjectKind.IndirectReference)
                {
                        // Recursion stops at the first target that is not itself an indirect
                        // reference.
                        PdfObject2 target = indirectObject.Resolve();
                        AddContentItem(structElem, target, displayOrder);
                }
                else
                {
                        // A null kid is added for null and for any kind not handled above.
                        structElem.AddKid(null);
                }
        }

        /// <summary>
        /// Walks Elements from index 0 while the loop bound elementCount grows, so children
        /// appended during the walk are processed later in the same loop, giving a breadth-first
        /// expansion. Each element's KValue decides whether it yields one child element, a content
        /// item or an array of kids.
        /// </summary>
        private void BuildChildElements()
        {
                StructureElement element = null;
                PdfObject2 kValue = null;
                PdfArray kidsArray = null;
                for (int i = 0; i < elementCount; i++)
                {
                        kValue = ((StructureElement)Elements[i]).KValue;
                        // A resolved dictionary that is not a content reference becomes one child
                        // with draw order 0. A content reference or any other non-array target
                        // goes to AddContentItem, and an array goes to the loop below.
                        if (kValue != null && kValue.PdfObjectType == PdfObjectKind.IndirectReference && kValue.Resolve() != null)
                        {
                                if (kValue.Resolve().PdfObjectType == PdfObjectKind.Dictionary)
                                {
                                        if (GetReferenceType((PdfDictionary)kValue.Resolve()) < 1)
                                        {
                                                element = new StructureElement((PdfDictionary)kValue.Resolve(), documentIndex);
                                                element.ObjectNumber = ((IndirectReference)kValue).ObjectNumber;
                                                // Children are initialized with the element being
                                                // walked as parent and with the window stored by
                                                // BuildFromPage.
                                                element.Initialize((StructureElement)Elements[i], firstPage, pageCount, targetPage);
                                                SetElement(elementCount++, element);
                                                element.ElementDrawOrder = 0;
                                        }
                                        else
                                        {
                                                AddContentItem((StructureElement)Elements[i], kValue, 0);
                                        }
                                }
                                else if (kValue.Resolve().PdfObjectType == PdfObjectKind.Array)
                                {
                                        kidsArray = (PdfArray)kValue.Resolve();
                                }
                                else
                                {
                                        AddContentItem((StructureElement)Elements[i], kValue, 0);
                                }
                        }
                        else if (kValue != null && kValue.PdfObjectType == PdfObjectKind.Array)
                        {
                                // A direct array is taken as the kids list.
                                kidsArray = (PdfArray)kValue.Resolve();
                        }
                        else
                        {
                                // Null, numbers and direct dictionaries go straight to
                                // AddContentItem, so a null KValue adds a null kid.
                                AddContentItem((StructureElement)Elements[i], kValue, 0);
                        }
                        // kidsArray is cleared after each pass, so null here means this element
                        // has no array of kids.
                        if (kidsArray == null)
                        {
                                continue;
                        }
                        for (int j = 0; j < kidsArray.Length; j++)
                        {
                                if (kidsArray[j].PdfObjectType == PdfObjectKind.Dictionary)
                                {
                                        // Direct dictionaries that are not content references
                                        // become children without an object number, since there is
                                        // no reference to take one from.
                                        if (GetReferenceType((PdfDictionary)kidsArray[j]) < 1)
                                        {
                                                element = new StructureElement((PdfDictionary)kidsArray[j], documentIndex);
                                                element.Initialize((StructureElement)Elements[i], firstPage, pageCount, targetPage);
                                                SetElement(elementCount++, element);
                                                element.ElementDrawOrder = j;
                                        }
                                        else
                                        {
                                                AddContentItem((StructureElement)Elements[i], kidsArray[j], j);
                                        }
                                }
                                else if (kidsArray[j].PdfObjectType == PdfObjectKind.IndirectReference && kidsArray[j].Resolve() != null && kidsArray[j].Resolve().PdfObjectType == PdfObjectKind.Dictionary)
                                {
                                        if (GetReferenceType((PdfDictionary)kidsArray[j].Resolve()) < 1)
                                        {
                                                element = new StructureElement((PdfDictionary)kidsArray[j].Resolve(), documentIndex);
                                                element.ObjectNumber = ((IndirectReference)kidsArray[j]).ObjectNumber;
                                                element.Initialize((StructureElement)Elements[i], firstPage, pageCount, targetPage);
                                                if (kValue != null)
                                                {
                                                        // A child reached through a reference is listed only
                                                        // when the current element has number -1 or the
                                                        // child names it as parent. For example, a child
                                                        // whose ParentObjectNumber is 12 under an element
                                                        // numbered 15 is built but not listed, so its own
                                                        // kids are never walked.
                                                        int objectNumber = ((StructureElement)Elements[i]).ObjectNumber;
                                                        StructureElement structElem = element;
                                                        if (objectNumber == -1 || objectNumber == structElem.ParentObjectNumber)
                                                        {
                                                                SetElement(elementCount++, element);
                                                        }
                                                }
                                                element.ElementDrawOrder = j;
                                        }
                                        else
                                        {
                                                AddContentItem((StructureElement)Elements[i], kidsArray[j], j);
                                        }
                                }
                                else
                                {
                                        // Remaining items, such as numbers or references to
                                        // non-dictionaries, are content items whose draw order is
                                        // their array index.
                                        AddContentItem((StructureElement)Elements[i], kidsArray[j], j);
                                }
                        }
                        // Cleared so the next element does not reuse this element's kids.
                        kidsArray = null;
                }
        }

        /// <summary>
        /// Classifies a dictionary by the name under the key matched by object number: "MCR" gives
        /// 1, "OBJR" gives 2, and a missing key or any other name gives 0, which callers treat as
        /// an ordinary structure element. The value is cast to a name without resolving.
        /// </summary>
        private int GetReferenceType(PdfDictionary annotDictionary)
        {
                int result = 0;
                for (EntryNode entry = annotDictionary.Head; entry != null; entry = entry.Next)
                {
                        if (entry.Key.GetObjectNumber() == 5479461)
                        {
                                if (((NameObjectBase)entry.Value).GetName().Equals("MCR"))
                                {
                                        result = 1;
                                        break;
                                }
                                if (((NameObjectBase)entry.Value).GetName().Equals("OBJR"))
                                {
                                        result = 2;
                                        break;
                                }
                        }
                }
                return result;
        }

        /// <summary>
        /// Handles one marked-content reference (displayType 1) or object reference (displayType 2)
        /// for mergerCurrentStructElem. One pass over the entries collects the id, page reference,
        /// stream value and target reference. An object reference's target is looked up as a form
        /// field or MergedAnnotation and linked when its page is in range, and then the matching
        /// kid object is added. Callers in this class pass only 1 or 2.
        /// </summary>
        private void AddReference(PdfDictionary annotDict, int displayType, StructureElement mergerCurrentStructElem, int displayOrder)
        {
                EntryNode entry = annotDict.Head;
                IndirectReference pageReference = null;
                PdfObject2 streamObject = null;
                // mcid stays -1 when the dictionary carries no id entry.
                int mcid = -1;
                MergedAnnotation annotation = null;
                AnnotationField field = null;
                while (entry != null)
                {
                        switch (entry.Key.GetObjectNumber())
                        {
                        case 3420740:
                                mcid = ((NumberObjectBase)entry.Value).GetIntValue();
                                break;
                        case 1063:
                                pageReference = (IndirectReference)entry.Value;
                                break;
                        case 81197:
                                streamObject = entry.Value;
                                break;
                        case 63658:
                        {
                                // The target entry gets its Include flag cleared whether or not
                                // its value is null.
                                if (entry.Value.PdfObjectType != PdfObjectKind.Null)
                                {
                                        IndirectReference objectReference = (IndirectReference)entry.Value;
                                        // Under a Form element the target is looked up only among
                                        // the document's form fields by object number, and the
                                        // first match wins.
                                        if (mergerCurrentStructElem.SType.Equals("Form"))
                                        {
                                                if (objectReference.Document.Form != null && objectReference.Document.Form.Fields != null)
                                                {
                                                        for (int j = 0; j < objectReference.Document.Form.Fields.Count; j++)
                                                        {
                                                                if (objectReference.Document.Form.Fields[j].ObjectNumber == objectReference.ObjectNumber)
                                                                {
                                                                        field = objectReference.Document.Form.Fields[j];
                                                                        break;
                                                                }
                                                        }
                                                }
                                        }
                                        else if (mergerCurrentStructElem.PageReferenceObject != null || pageReference != null)
                                        {
                                                IAnnotationInfo[] annotations = null;
                                                // Otherwise the element's own page is searched
                                                // first, falling back to the page named in this
                                                // dictionary.
                                                if (mergerCurrentStructElem.PageReferenceObject != null)
                                                {
                                                        if (mergerCurrentStructElem.PageReferenceObject.IndirectObject != null && mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage() != null && mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage().Annotations != null)
                                                        {
                                                                annotations = mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage().Annotations.Annotations;
                                                        }
                                                }
                                                else if (pageReference != null && pageReference.IndirectObject.GetPage() != null)
                                                {
                                                        annotations = pageReference.IndirectObject.GetPage().Annotations.Annotations;
                                                }
                                                if (annotations != null)
                                                {
                                                        for (int k = 0; k < annotations.Length; k++)
                                                        {
                                                                if (annotations[k] == null)
                                                                {
                                                                        continue;
                                                                }
                                                                IAnnotationInfo info = annotations[k];
                                                                // Annotations are matched by the object number
                                                                // recorded through SetOriginalObjectNumber.
                                                                if (info.OriginalObjectNumber != objectReference.ObjectNumber)
                                                                {
                                                                        continue;
                                                                }
                                                                // A form-field match looks up the field in the form
                                                                // and the page scan continues; the first other match
                                                                // is cast to MergedAnnotation and ends the scan.
                                                                if (info is FormFieldAnnotation)
                                                                {
                                                                        if (objectReference.Document.Form.Fields != null)
                                                                        {
                                                                                for (int l = 0; l < objectReference.Document.Form.Fields.Count; l++)
                                                                                {
                                                                                        if (objectReference.Document.Form.Fields[l].ObjectNumber == objectReference.ObjectNumber)
                                                                                        {
                                                                                                field = objectReference.Document.Form.Fields[l];
                                                                                                break;
                                                                                        }
                                                                                }
                                                                        }
                                                                }
                                                                else
                                                                {
                                                                        annotation = (MergedAnnotation)info;
                                                                        break;
                                                                }
                                                        }
                                                }
                                        }
                                        else
                                        {
                                                // With no page on either side, every page of the
                                                // source document is searched. The break ends only
                                                // the current page's scan, so a match on a later
                                                // page overwrites an earlier one.
                                                PageTreeWalker pages = objectReference.Document.Pages;
                                                for (int m = 0; m < pages.Count; m++)
                                                {
                                                        if (pages[m].Annotations == null)
                                                        {
                                                                continue;
                                                        }
                                                        IAnnotationInfo[] pageAnnotations = pages[m].Annotations.Annotations;
                                                        if (pageAnnotations == null)
                                                        {
                                                                continue;
                                                        }
                                                        for (int n = 0; n < pageAnnotations.Length; n++)
                                                        {
                                                                if (pageAnnotations[n] == null)
                                                                {
                                                                        continue;
                                                                }
                                                                IAnnotationInfo pageAnnotation = pageAnnotations[n];
                                                                if (pageAnnotation.OriginalObjectNumber != objectReference.ObjectNumber)
                                                                {
                                                                        continue;
                                                                }
                                                                if (pageAnnotation is FormFieldAnnotation)
                                                                {
                                                                        if (objectReference.Document.Form.Fields != null)
                                                                        {
                                                                                for (int num2 = 0; num2 < objectReference.Document.Form.Fields.Count; num2++)
                                                                                {
                                                                                        if (objectReference.Document.Form.Fields[num2].ObjectNumber == objectReference.ObjectNumber)
                                                                                        {
                                                                                                field = objectReference.Document.Form.Fields[num2];
                                                                                                break;
                                                                                        }
                                                                                }
                                                                        }
                                                                }
                                                                else
                                                                {
                                                                        annotation = (MergedAnnotation)pageAnnotation;
                                                                        break;
                                                                }
                                                        }
                                                }
                                        }
                                }
                                entry.Include = false;
                                break;
                        }
                        }
                        entry = entry.Next;
                }
                // A field is linked once only: the first included element whose page lies in the
                // window becomes its RelatedStructureElement. That element's StructParentNumber
                // becomes a two-slot array with the field's number in slot 0.
                if (field != null && field.RelatedStructureElement == null && mergerCurrentStructElem.ToInclude)
                {
                        bool flag = false;
                        // The dictionary's own page reference takes precedence over the element's
                        // page; with neither, the field is not linked.
                        if (pageReference != null)
                        {
                                if (IsPageInRange(pageReference.IndirectObject.GetPage().PageIndex))
                                {
                                        flag = true;
                                }
                        }
                        else if (mergerCurrentStructElem.PageReferenceObject != null && IsPageInRange(mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage().PageIndex))
                        {
                                flag = true;
                        }
                        if (flag)
                        {
                                field.RelatedStructureElement = mergerCurrentStructElem;
                                mergerCurrentStructElem.StructParentNumber = new int[2];
                                mergerCurrentStructElem.StructParentNumber[0] = field.StructParentNumber;
                        }
                }
                // The same rule links a MergedAnnotation, whose WriteAnnotation later adds this
                // element to the output tree; its StructParentNumber is -1 when the source
                // annotation had no structure parent entry.
                if (annotation != null && mergerCurrentStructElem.ToInclude && annotation.RelatedStructureElement == null)
                {
                        bool flag2 = false;
                        if (pageReference != null)
                        {
                                if (IsPageInRange(pageReference.IndirectObject.GetPage().PageIndex))
                                {
                                        flag2 = true;
                                }
                        }
                        else if (mergerCurrentStructElem.PageReferenceObject != null && IsPageInRange(mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage().PageIndex))
                        {
                                flag2 = true;
                        }
                        if (flag2)
                        {
                                annotation.RelatedStructureElement = mergerCurrentStructElem;
                                mergerCurrentStructElem.StructParentNumber = new int[2];
                                mergerCurrentStructElem.StructParentNumber[0] = annotation.StructParentNumber;
                        }
                }
                // For a marked-content reference the kid records the page and either flags a
                // stream entry or takes the id, and it is added only for a page inside the window.
                if (displayType == 1)
                {
                        XObjectAnnotation contentReference = null;
                        if (pageReference != null)
                        {
                                // Raises the page's highest id as AddContentItem does, whether or
                                // not the kid is added.
                                if (pageReference.IndirectObject != null && pageReference.IndirectObject.GetPage() != null && pageReference.IndirectObject.GetPage().MCIDValue < mcid)
                                {
                                        pageReference.IndirectObject.GetPage().MCIDValue = mcid;
                                }
                                contentReference = new XObjectAnnotation(pageReference, annotDict);
                                // A stream entry takes priority, and Mcid is then left unset on
                                // the kid.
                                if (streamObject != null)
                                {
                                        contentReference.StmObjectPresent = true;
                                }
                                else
                                {
                                        contentReference.Mcid = mcid;
                                }
                                if (pageReference.IndirectObject != null && pageReference.IndirectObject.GetPage() != null && IsPageInRange(pageReference.IndirectObject.GetPage().PageIndex))
                                {
                                        mergerCurrentStructElem.AddKid(contentReference);
                                }
                        }
                        else
                        {
                                contentReference = new XObjectAnnotation(mergerCurrentStructElem.PageReferenceObject, annotDict);
                                if (streamObject != null)
                                {
                                        contentReference.StmObjectPresent = true;
                                }
                                else
                                {
                                        contentReference.Mcid = mcid;
                                }
                                if (mergerCurrentStructElem.PageReferenceObject != null)
                                {
                                        if (IsPageInRange(mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage().PageIndex))
                                        {
                                                mergerCurrentStructElem.AddKid(contentReference);
                                        }
                                }
                                else
                                {
                                        // With no page on either side the kid is added without a
                                        // range check.
                                        mergerCurrentStructElem.AddKid(contentReference);
                                }
                        }
                        // The draw order is set even when the kid was not added.
                        contentReference.ElementDrawOrder = displayOrder;
                }
                else
                {
                        if (displayType != 2)
                        {
                                return;
                        }
                        // An object reference becomes a PageAnnotation kid, added only when its
                        // page resolves and lies inside the window; with no page on either side it
                        // is built but never added.
                        PageAnnotation objectRef = null;
                        if (pageReference != null)
                        {
                                objectRef = new PageAnnotation(pageReference, annotDict);
                                if (pageReference.IndirectObject != null && pageReference.IndirectObject.GetPage() != null && IsPageInRange(pageReference.IndirectObject.GetPage().PageIndex))
                                {
                                        mergerCurrentStructElem.AddKid(objectRef);
                                }
                        }
                        else
                        {
                                objectRef = new PageAnnotation(mergerCurrentStructElem.PageReferenceObject, annotDict);
                                if (mergerCurrentStructElem.PageReferenceObject != null && mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage() != null && IsPageInRange(mergerCurrentStructElem.PageReferenceObject.IndirectObject.GetPage().PageIndex))
                                {
                                        mergerCurrentStructElem.AddKid(objectRef);
                                }
                        }
                        objectRef.ElementDrawOrder = displayOrder;
                }
        }

        /// <summary>
        /// Accepts indices in the window that starts at firstPage - 1 and spans pageCount pages;
        /// with firstPage 3 and pageCount 2, indices 2 and 3 pass while 1 and 4 fail.
        /// </summary>
        private bool IsPageInRange(int pageIndex)
        {
                if (pageIndex >= firstPage - 1 && pageIndex < pageCount + (firstPage - 1))
                {
                        return true;
                }
                return false;
        }
}
