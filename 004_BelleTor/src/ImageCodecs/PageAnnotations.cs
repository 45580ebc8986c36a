namespace ImageCodecs
{
    using System.Collections.Generic;
    using Graphics.BelleTor;
    using Core.BelleTor.IO;
    using Core.BelleTor.Merger;
    using BelleTor.Merger.Forms;
    using ceTe.BelleTor.Merger.Parser;
    using CrossReferenceTable = PdfMerging.CrossReferenceTable;
    using PdfArray = PdfMerging.PdfArray;
    using PdfDictionary = PdfMerging.PdfDictionary;
    using IndirectReference = PdfMerging.IndirectReference;
    using FormFieldAnnotation = PdfMerging.FormFieldAnnotation;
    using PdfObjectKind = PdfMerging.PdfObjectKind;

    /// <summary>
    /// Represents a collection of annotations as an array of <see cref="IAnnotationInfo">IAnnotationInfo</see>.
    /// </summary>
    internal class PageAnnotations
    {
        /// <summary>
        /// Slots stay null for entries that are neither references nor dictionaries, or whose
        /// reference resolves to nothing, so readers of this array must skip null entries.
        /// </summary>
        IAnnotationInfo[] items;
        /// <summary>
        /// Counts only non-null items, so it can be smaller than the array length. HasWidgetField
        /// uses it to return early.
        /// </summary>
        int widgetCount;
        int nonWidgetCount;
        int attachmentCount;
        int noteCount;
        List<AnnotationField> annotationFields = new List<AnnotationField>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PageAnnotations">PageAnnotations</see> class.
        /// </summary>
        /// <param name="pdfObjectTable"><see cref="CrossReferenceTable">CrossReferenceTable</see> that contains this collection.</param>
        /// <param name="pdfArrayList"><see cref="PdfArray">PdfArray</see> of objects that defines this collection.</param>
        /// <param name="documentLoader"><see cref="ConditionalPdfPage">ConditionalPdfPage</see> document this collection belongs.</param>
        internal PageAnnotations(CrossReferenceTable pdfObjectTable, PdfArray pdfArrayList, ConditionalPdfPage documentLoader)
        {
            // The array has one slot per entry of the source array, so an item's index here
            // matches its position in the page's annotation array.
            this.items = new IAnnotationInfo[pdfArrayList.Length];
            // The form is loaded first, so that the page's widgets are already fields when the loop
            // below takes them.
            AcroForm form = pdfObjectTable.Document.Form;
            for (int i = 0; i < this.items.Length; i += 1)
            {
                // An entry given by reference is built by its own indirect object, which may
                // return null. That slot is then left empty and nothing is counted.
                if (pdfArrayList[i].PdfObjectType == PdfObjectKind.Reference)
                {
                    if (pdfObjectTable[(IndirectReference)pdfArrayList[i]] != null)
                    {
                        IAnnotationInfo tmp = pdfObjectTable[(IndirectReference)pdfArrayList[i]].GetPageAnnotation(this, i, documentLoader);
                        if (tmp != null)
                        {
                            this.items[i] = tmp;
                            // Every non-null item falls into exactly one of the widget or
                            // non-widget counts. These counts size the output arrays in
                            // CollectAnnotations.
                            if (this.items[i].IsWidgetAnnotation)
                                this.widgetCount++;
                            else
                                this.nonWidgetCount++;

                            // Notes are counted apart from the widget split, so a note is also
                            // counted as a widget or non-widget.
                            if (this.items[i].IsNoteAnnotation)
                                this.noteCount++;
                        }
                    }
                }
                else if (pdfArrayList[i].PdfObjectType == PdfObjectKind.Dictionary)
                {
                    // An inline dictionary has no indirect object to build it, so the annotation
                    // is created here. It is always counted as non-widget, whichever class is
                    // picked.
                    if (ConditionalPdfPage.IsAlternateAnnotation((PdfDictionary)pdfArrayList[i]))
                    {
                        this.items[i] = new MergedAnnotation2(this, i, (PdfDictionary)pdfArrayList[i], documentLoader);
                        this.noteCount++;
                    }
                    else
                        this.items[i] = new MergedAnnotation(this, i, (PdfDictionary)pdfArrayList[i], documentLoader);

                    this.nonWidgetCount++;
                }

                // Only MergedAnnotation items are checked for a form field or an attached file.
                // Other IAnnotationInfo kinds add nothing to these lists.
                if (this.items[i] is MergedAnnotation)
                {
                    if (((MergedAnnotation)this.items[i]).AnnotationFormField)
                        this.annotationFields.Add(pdfObjectTable[(IndirectReference)pdfArrayList[i]].CreateFormField((IndirectReference)pdfArrayList[i], form));

                    // An annotation counts as an attachment at most once, however many files its
                    // own data holds.
                    if (((MergedAnnotation)this.items[i]).AttachmentFilePresent)
                        this.attachmentCount++;
                }
            }
        }

        /// <summary>
        /// Gets the total number of note annotations (text notes, comments) in the collection.
        /// </summary>
        internal int NoteAnnotationCount
        {
            get
            {
                return this.noteCount;
            }
        }

        /// <summary>
        /// Gets the annotations as an array of <see cref="IAnnotationInfo">IAnnotationInfo</see> in the collection.
        /// </summary>
        internal IAnnotationInfo[] Annotations
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Gets the list of annotation fields in the collection.
        /// </summary>
        internal List<AnnotationField> AnnotationFields
        {
            get
            {
                return this.annotationFields;
            }
        }

        /// <summary>
        ///  Gets the total number of attachments in the collection.
        /// </summary>
        internal int AttachmentsCount
        {
            get
            {
                return this.attachmentCount;
            }
        }

        /// <summary>
        /// Returns an array of core annotations based on input arguments.
        /// </summary>
        /// <param name="includeWidgets">Include widget annotations if true.</param>
        /// <param name="documentObjectNumber">Document object number.</param>
        /// <returns>Array array of core annotations.</returns>
        internal PdfObjectBase[] CollectAnnotations(bool includeWidgets, int documentObjectNumber)
        {
            // The result array is sized from the counts before the loop. Each non-null annotation
            // takes the next free slot, in source order.
            int annotationCount = 0;
            if (includeWidgets)
                annotationCount += this.nonWidgetCount;

            int annotationIndex = 0;
            PdfObjectBase[] annotations = new PdfObjectBase[annotationCount];
            for (int i = 0; i < this.items.Length; i += 1)
            {
                if (this.items[i] == null)
                    continue;

                // The produced object depends on includeWidgets, so an item may yield null and
                // take no slot.
                PdfObjectBase tmpAnnotation = this.items[i].ParseAnnotation(includeWidgets, documentObjectNumber, false);
                if (tmpAnnotation != null)
                    annotations[annotationIndex++] = tmpAnnotation;
            }

            return annotations;
        }

        /// <summary>
        /// Returns an array of core annotations based on input arguments.
        /// </summary>
        /// <param name="document">The type of the core document instance.</param>
        /// <param name="includeWidgets">Include widget annotations if true.</param>
        /// <param name="includeAnnotations">Indicates whether the annotations should be included or removed at the time of writing.</param>
        /// <param name="originalObjectNumbers">The index of original object numbers.</param>
        /// <returns>Array array of core annotations.</returns>
        internal PdfObjectBase[] CollectAnnotations(MergeSettings document, bool includeWidgets, bool includeAnnotations, ObjectIndex originalObjectNumbers)
        {
            // The size is the sum of the counts for the kinds that were asked for. For example, 2
            // widgets and 3 others with both flags true give 5 slots.
            int annotationCount = 0;
            if (includeWidgets)
                annotationCount += this.widgetCount;

            if (includeAnnotations)
                annotationCount += this.nonWidgetCount;

            int annotationIndex = 0;
            // If fewer objects come back than were counted, the trailing slots stay null, so
            // callers must allow for null entries.
            PdfObjectBase[] annotations = new PdfObjectBase[annotationCount];
            for (int i = 0; i < this.items.Length; i += 1)
            {
                if (this.items[i] != null)
                {
                    // The page count passed on is the target document's current page count plus
                    // one.
                    PdfObjectBase tmpAnnotation = this.items[i].ParseAnnotation(document.Document, document.RootFormFields, includeWidgets, includeAnnotations, document.Document.Pages.Count + 1, document.LogicalStructure);
                    // The source object number is recorded even when the produced annotation is
                    // null, so the index can map an original object to null.
                    if (originalObjectNumbers != null && this.items[i].OriginalObjectNumber > 0)
                        originalObjectNumbers.AddEntry(this.items[i].OriginalObjectNumber, tmpAnnotation);
                    
                    if (tmpAnnotation != null)
                        annotations[annotationIndex++] = tmpAnnotation;
                }
            }

            return annotations;
        }

        /// <summary>
        /// Draws the annotations in the collection.
        /// </summary>
        /// <param name="formWriter">writer to stream the content.</param>
        /// <param name="rootFormFields">The root form fields.</param>
        /// <param name="retainFormFields">Indicates whether the form fields should be retained or removed at the time of writing.</param>
        /// <param name="removeAnnotations">Indicates whether the annotations should be retained or removed at the time of writing.</param>
        /// <param name="pageCount">Total number of pages in the document.</param>
        /// <param name="logicalStructure">Indicates whether the generation of a logical structure is enabled.</param>
        internal void WriteAnnotations(PdfWriter formWriter, BelleTor.Forms.FieldCollection rootFormFields, bool retainFormFields, bool removeAnnotations, int pageCount, bool logicalStructure)
        {
            // References are written in source order, so the output array keeps the relative order
            // of the input annotations.
            for (int i = 0; i < this.items.Length; i += 1)
            {
                if (this.items[i] != null)
                {
                    PdfObjectBase tmpAnnot = this.items[i].ParseAnnotation(formWriter.Document, rootFormFields, retainFormFields, removeAnnotations, pageCount, logicalStructure);
                    if (tmpAnnot != null)
                    {
                        // Library annotations are written under the document's form output mode.
                        // Signature fields have their own setting, and Inherit falls back to the
                        // document mode.
                        if (tmpAnnot is BelleTor.Forms.Annotation)
                        {
                            // A signature field is kept when its own mode is Retain, or when it is
                            // Inherit and the document mode is Retain.
                            if (tmpAnnot is BelleTor.Forms.SignatureField)
                            {
                                if (formWriter.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Retain ||
                                    (formWriter.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Inherit &&
                                     formWriter.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain))
                                    formWriter.WriteReference(tmpAnnot);
                            }
                            else if (formWriter.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain)
                                formWriter.WriteReference(tmpAnnot);
                        }
                        else if (formWriter.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain)
                        {
                            if (!tmpAnnot.AnnotationFormField)
                                formWriter.WriteReference(tmpAnnot);
                        }
                        else
                            formWriter.WriteReference(tmpAnnot);
                    }
                }
            }
        }
        
        /// <summary>
        /// Indicates whether this annotation collection contains the specified form field.
        /// </summary>
        /// <param name="formField">Form field.</param>
        /// <returns>true if collection contains specified form field, false otherwise.</returns>
        internal bool HasWidgetField(AnnotationField formField)
        {
            // Short cut: a collection with no widgets cannot hold a field's widget, so the array
            // is not scanned.
            if (this.widgetCount == 0)
                return false;

            for (int i = 0; i < this.items.Length; i += 1)
            {
                // Fields are matched by reference equality, not by name or by value.
                if (this.items[i] is FormFieldAnnotation && formField == ((FormFieldAnnotation)this.items[i]).FormField)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the specify types of annotations exists in the collection.
        /// </summary>
        /// <param name="includeWidgets">Indicates whether to check widgets.</param>
        /// <param name="includeAnnotations">Indicates whether to check annotations.</param>
        /// <returns>true of specified types exits in the collection, false otherwise.</returns>
        internal bool HasAnnotationsOf(bool includeWidgets, bool includeAnnotations)
        {
            // Each flag only takes effect when that kind is actually present. With both flags
            // false the result is always false.
            return (includeWidgets && this.widgetCount > 0) || (includeAnnotations && this.nonWidgetCount > 0);
        }

        /// <summary>
        /// Draws the form field annotations.
        /// </summary>
        /// <param name="formWriter">writer to stream the content.</param>
        /// <param name="rootFormFields">The root form fields.</param>
        /// <param name="retainFormFields">Indicates whether the form fields should be retained or removed at the time of writing.</param>
        /// <param name="removeAnnotations">Indicates whether the annotations should be retained or removed at the time of writing.</param>
        /// <param name="pageCount">Total number of pages in the document.</param>
        /// <param name="logicalStructure">Indicates whether the generation of a logical structure is enabled.</param>
        internal void WriteAppearances(ContentWriter formWriter, BelleTor.Forms.FieldCollection rootFormFields, bool retainFormFields, bool removeAnnotations, int pageCount, bool logicalStructure)
        {
            for (int i = 0; i < this.items.Length; i += 1)
            {
                if (this.items[i] is FormFieldAnnotation)
                {
                    // Signature appearances follow the same Retain/Inherit rule as in
                    // WriteAnnotations. Other fields need the document mode to be Retain.
                    if (((FormFieldAnnotation)this.items[i]).FormField is SignatureField)
                    {
                        if (formWriter.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Retain ||
                             (formWriter.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain &&
                              formWriter.Document.GetFormSettings().SignatureFieldsOutput == BelleTor.Forms.OutputMode.Inherit))
                        {
                            // The annotation is produced again here, with the same arguments as in
                            // WriteAnnotations, before its appearance is written.
                            PdfObjectBase tmpAnnot = this.items[i].ParseAnnotation(formWriter.Document, rootFormFields, retainFormFields, removeAnnotations, pageCount, logicalStructure);
                            if (tmpAnnot is BelleTor.Forms.Annotation)
                                ((BelleTor.Forms.Annotation)tmpAnnot).DrawAppearance(formWriter);
                        }
                    }
                    else if (formWriter.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain)
                    {
                        PdfObjectBase tmpAnnot = this.items[i].ParseAnnotation(formWriter.Document, rootFormFields, retainFormFields, removeAnnotations, pageCount, logicalStructure);
                        if (tmpAnnot is BelleTor.Forms.Annotation)
                             ((BelleTor.Forms.Annotation)tmpAnnot).DrawAppearance(formWriter, pageCount);
                    }
                }
            }

            // Appearances of annotation-level form fields are written only when forms are
            // retained. Null entries in the list are skipped.
            if (formWriter.Document.GetFormSettings().Output == BelleTor.Forms.DocumentOutputMode.Retain)
            {
                foreach (AnnotationField tmp in this.AnnotationFields)
                {
                    if (tmp != null)
                        tmp.GetFormField(pageCount).DrawAppearance(formWriter, pageCount);
                }
            }
        }
    }
}
