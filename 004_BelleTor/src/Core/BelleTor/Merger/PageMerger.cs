/*
 * Builds the output page for a page imported from an existing PDF, copying its contents,
 * resources, annotations and page-level entries as MergeSettings allows. The constructor collects
 * the annotations that the settings keep and assigns their tab order at once, so TabOrder is set
 * before any writing starts. WritePageEntries then takes one of two paths. WriteMergedContents
 * places the original content between a generated leading stream (background) and a trailing
 * stream (foreground and flattened fields). WriteOriginalContents references the source Contents
 * unchanged. Both paths filter the Annots array by each annotation's output mode, and Inherit
 * falls back to the document's form settings.
 */
using System;
using System.Collections.Generic;
using Graphics.BelleTor;
using BelleTor.Forms;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.Merger.Forms;
using SignatureField = BelleTor.Forms.SignatureField;
using ImageCodecs;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    internal class PageMerger : PdfPage
    {
        private ConditionalPdfPage sourcePage;

        private MergeSettings settings;

        /// <summary>
        /// Annotations kept by the settings. The array is null when the page has none that match,
        /// and single items may also be null, which the loops skip.
        /// </summary>
        private PdfObjectBase[] annotations;
        /// <summary>
        /// Drawn beneath all other content in the leading stream. Adding any element makes
        /// HasContent true, which forces the merged-contents path.
        /// </summary>
        private ElementCollection backgroundElements = new ElementCollection();
        /// <summary>
        /// Recomputed at the start of each WritePageEntries call; it is true until the first call.
        /// </summary>
        private bool isPageTaggable = true;

        internal PageMerger(ConditionalPdfPage pdfPage, MergeSettings mergeSettings)
            : base(pdfPage.Dimensions.ToPageDimensions())
        {
            sourcePage = pdfPage;
            Rotate = pdfPage.GetRotation();
            settings = mergeSettings;
            if (pdfPage.Annotations != null && pdfPage.Annotations.HasAnnotationsOf(mergeSettings.FormFields, mergeSettings.PageAnnotations))
            {
                annotations = pdfPage.Annotations.CollectAnnotations(mergeSettings, mergeSettings.FormFields, mergeSettings.PageAnnotations, mergeSettings.Resources);
            }
            else
            {
                annotations = null;
            }
            // Must run after annotations is assigned, because tab order is computed only from the
            // collected annotations.
            AssignTabOrder();
        }

        /// <summary>
        /// Requires license level 13 whenever flattening or removal can occur. A document-wide
        /// Flatten or Remove returns early. Otherwise the first annotation with its own Flatten or
        /// Remove triggers the requirement.
        /// </summary>
        private void CheckFormOutputLicense(PdfWriter writer)
        {
            if (writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten || writer.Document.GetFormSettings().Output == DocumentOutputMode.Remove)
            {
                writer.Document.RequireLicense(13);
                return;
            }

            if (annotations != null && annotations.Length != 0)
            {
                for (int i = 0; i < annotations.Length; i++)
                {
                    if (annotations[i].OutputBase == OutputMode.Flatten || annotations[i].OutputBase == OutputMode.Remove)
                    {
                        writer.Document.RequireLicense(13);
                        return;
                    }
                }
            }
        }

        internal override void WritePageEntries(PdfWriter writer, int pageIndex, int pageCount)
        {
            // Each RequireLicense call raises the document's requirement. The source page's level
            // is applied before any content is written.
            writer.Document.RequireLicense(sourcePage.GetRequiredLicenseLevel());
            // Uses the same three conditions as the blocks below. The value is stored so that
            // IsPageTaggable reports it for this page.
            isPageTaggable = (settings.LogicalStructure && (sourcePage.IncludesStructParent || HasContent(writer, pageIndex)) && writer.Document.StructureTreeRoot != null);
            if (settings.LogicalStructure)
            {
                if (sourcePage.IncludesStructParent || HasContent(writer, pageIndex))
                {
                    if (writer.Document.StructureTreeRoot != null)
                    {
                        // Takes this page's StructParent from the document's running counter and
                        // registers it in the parent tree against this page's object number. The
                        // counter itself advances only after the contents are written.
                        writer.Document.RequireLicense(4);
                        base.StructParent = writer.Document.StructParentCount;
                        writer.Document.StructureTreeRoot.AddParentTreeEntry(StructParent, writer.GetObjectNumber());
                    }
                }
            }
            CheckFormOutputLicense(writer);
            // New content streams are needed when any of these hold: the page has its own content
            // or background elements, the document has security, document-wide or signature
            // flattening is set, an annotation resolves to Flatten, or a template or stamp
            // template has Id 703119003. Otherwise the source Contents are referenced as they are.
            if ((HasContent(writer, pageIndex) || writer.Document.HasSecurity() || writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten || writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Flatten || RequiresFlattening(writer)) || (writer.Document.Template != null && writer.Document.Template.Id == 703119003) || (writer.Document.StampTemplate != null && writer.Document.StampTemplate.Id == 703119003))
            {
                WriteMergedContents(writer, pageIndex, pageCount);
            }
            else
            {
                WriteOriginalContents(writer);
            }

            // Runs only when pageIndex equals the document's page count and signing information
            // exists. It builds a separate content writer for PrepareSignature, whose stream is
            // not added to Contents here.
            if (writer.Document.Pages.Count == pageIndex && writer.Document.SigningCertificateInformation != null)
            {
                ContentStream signatureStream = new ContentStream();
                ContentWriter signatureWriter = new ContentWriter(this, signatureStream, writer, writer.ContentBuffer, pageIndex, pageCount);
                PrepareSignature(signatureWriter);
            }

            // The page's additional actions are written as their own dictionary under the
            // annotation additional-actions key.
            if (settings.PageLevelJavaScript && sourcePage.PageAdditionalAction != null)
            {
                writer.WriteName(global::BelleTor.Forms.Annotation.AdditionalActionsName);
                writer.WriteDictionaryOpen();
                sourcePage.PageAdditionalAction.WriteEntries(writer);
                writer.WriteDictionaryClose();
            }

            // With AllOtherData set, the remaining entries of the source page dictionary are
            // copied as they are.
            if (settings.AllOtherData)
            {
                sourcePage.Dictionary.WriteEntries(writer);
            }

            if (sourcePage.Tabs != null)
            {
                writer.WriteName(Graphics.BelleTor.PdfPage.TabsName);
                writer.WriteName(sourcePage.Tabs);
            }
            if (settings.LogicalStructure)
            {
                if (sourcePage.IncludesStructParent || HasContent(writer, pageIndex))
                {
                    if (writer.Document.StructureTreeRoot != null)
                    {
                        // Moves the shared counter past this page's number so the next page takes
                        // the next one. For example, StructParent 4 leaves the counter at 5.
                        writer.Document.StructParentCount = StructParent + 1;
                        writer.WriteName(Graphics.BelleTor.PdfPage.StructParentsName);
                        writer.WriteNumber(StructParent);
                    }
                }
            }
            if (sourcePage.GetAdditionalData() != null)
            {
                sourcePage.GetAdditionalData().WriteEntries(writer);
            }
        }

        /// <summary>
        /// Returns true only when the flattening option flag is set and some annotation resolves to
        /// Flatten, either directly or through Inherit. For a signature field, Inherit follows
        /// SignatureFieldsOutput, and falls back to Output only when that is also Inherit. Other
        /// fields follow Output directly. Retain and Remove never count.
        /// </summary>
        private bool RequiresFlattening(PdfWriter writer)
        {
            if (writer.Document.GetFormSettings().FormFieldFlatteningOptionSet && annotations != null)
            {
                for (int i = 0; i < annotations.Length; i++)
                {
                    switch (annotations[i].OutputBase)
                    {
                        case OutputMode.Flatten:
                            return true;
                        case OutputMode.Inherit:
                            {
                                if (annotations[i] is SignatureField)
                                {
                                    if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Flatten)
                                    {
                                        return true;
                                    }
                                    if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Inherit && writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten)
                                    {
                                        return true;
                                    }
                                }
                                else if (writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten)
                                {
                                    return true;
                                }

                                break;
                            }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Two writers share one ContentStream, and so one resource set, but write into different
        /// buffers. The leading writer ends with q and the trailing writer starts with Q. Because
        /// Contents lists leading, original, trailing in that order, the graphics state left by the
        /// original content is restored before the foreground is drawn.
        /// </summary>
        private void WriteMergedContents(PdfWriter writer, int indexPosition, int pagesCount)
        {
            ContentStream contentStream = new ContentStream();
            ContentWriter leadingWriter = new ContentWriter(this, contentStream, writer, writer.ContentBuffer, indexPosition, pagesCount);
            // The rotation matrix surrounds only the background and is undone before q, so the
            // original content runs without it.
            Dimensions.WriteRotationMatrix(leadingWriter);
            DrawBackground(leadingWriter);
            Dimensions.WriteRestoreRotation(leadingWriter);
            leadingWriter.Write_q_(false);
            ContentWriter trailingWriter = new ContentWriter(this, contentStream, writer, writer.SecondaryContentBuffer, indexPosition, pagesCount);
            trailingWriter.Write_Q(false);
            // Rotation stays on for the foreground. Each flattened annotation below restores it
            // first and reapplies it afterwards, so DrawFlattened draws without the matrix.
            Dimensions.WriteRotationMatrix(trailingWriter);
            DrawForeground(trailingWriter);
            if (annotations != null && annotations.Length != 0)
            {
                for (int j = 0; j < annotations.Length; j++)
                {
                    // Only form annotations are drawn flattened. Other annotations are handled
                    // only in the Annots array further down.
                    if (annotations[j] == null || !(annotations[j] is global::BelleTor.Forms.Annotation))
                    {
                        continue;
                    }

                    switch (annotations[j].OutputBase)
                    {
                        case OutputMode.Flatten:
                            {
                                Dimensions.WriteRestoreRotation(trailingWriter);
                                ((global::BelleTor.Forms.Annotation)annotations[j]).DrawFlattened(trailingWriter, indexPosition);
                                Dimensions.WriteRotationMatrix(trailingWriter);
                                break;
                            }
                        // Inherit resolves as in RequiresFlattening. A signature field uses
                        // SignatureFieldsOutput, falling back to Output when that is also Inherit.
                        // Any other field uses Output.
                        case OutputMode.Inherit:
                            {
                                if (annotations[j] is SignatureField)
                                {
                                    if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Flatten)
                                    {
                                        Dimensions.WriteRestoreRotation(trailingWriter);
                                        ((global::BelleTor.Forms.Annotation)annotations[j]).DrawFlattened(trailingWriter, indexPosition);
                                        Dimensions.WriteRotationMatrix(trailingWriter);
                                    }
                                    else if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Inherit && writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten)
                                    {
                                        Dimensions.WriteRestoreRotation(trailingWriter);
                                        ((global::BelleTor.Forms.Annotation)annotations[j]).DrawFlattened(trailingWriter, indexPosition);
                                        Dimensions.WriteRotationMatrix(trailingWriter);
                                    }
                                }
                                else if (writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten)
                                {
                                    Dimensions.WriteRestoreRotation(trailingWriter);
                                    ((global::BelleTor.Forms.Annotation)annotations[j]).DrawFlattened(trailingWriter, indexPosition);
                                    Dimensions.WriteRotationMatrix(trailingWriter);
                                }

                                break;
                            }
                    }
                }
                // With document-wide Flatten, every non-null source AnnotationField is also drawn
                // flattened. This happens only inside the branch for a non-empty annotations
                // array.
                if (writer.Document.GetFormSettings().Output == DocumentOutputMode.Flatten)
                {
                    foreach (AnnotationField annotationField in sourcePage.Annotations.AnnotationFields)
                    {
                        if (annotationField != null)
                        {
                            annotationField.GetFormField(indexPosition).DrawFlattened(trailingWriter, indexPosition);
                        }
                    }
                }
            }

            // Both writers' levels are added before the security branch reads
            // RequiredLicenseLevel, so that check sees them.
            writer.Document.RequireLicense(trailingWriter.RequiredLicenseLevel);
            writer.Document.RequireLicense(leadingWriter.RequiredLicenseLevel);
            if (writer.Document.HasSecurity())
            {
                // A secured document whose required level is exactly 4 finishes through
                // PrepareTaggedTrailing. Any other level uses FinishLeading and PrepareTrailing.
                // In every branch, the rotation opened for the foreground is restored just before
                // the trailing writer finishes.
                if (writer.Document.RequiredLicenseLevel == 4)
                {
                    leadingWriter.Finish();
                    trailingWriter.PrepareTaggedTrailing();
                    Dimensions.WriteRestoreRotation(trailingWriter);
                    trailingWriter.Finish();
                }
                else
                {
                    leadingWriter.FinishLeading();
                    trailingWriter.PrepareTrailing();
                    Dimensions.WriteRestoreRotation(trailingWriter);
                    trailingWriter.Finish();
                }
            }
            else
            {
                leadingWriter.Finish();
                Dimensions.WriteRestoreRotation(trailingWriter);
                trailingWriter.Finish();
            }
            writer.WriteName(Graphics.BelleTor.PdfPage.ContentsName);
            writer.WriteArrayOpen();
            // Contents order: the leading stream, then the original contents (array items inlined,
            // or a single reference), then the trailing stream.
            writer.WriteReferenceUnique(leadingWriter);
            if (sourcePage.Contents != null)
            {
                if (sourcePage.Contents.PdfObjectType == PdfObjectKind.Array)
                {
                    ((PdfArray)sourcePage.Contents).WriteItems(writer);
                }
                else if (sourcePage.Contents.PdfObjectType == PdfObjectKind.Reference)
                {
                    sourcePage.Contents.WriteTo(writer);
                }
            }

            writer.WriteReferenceUnique(trailingWriter);
            writer.WriteArrayClose();
            WriteResources(writer, contentStream);
            // Omits Annots when no annotations were kept and neither writer produced any of its
            // own.
            if (annotations == null && leadingWriter.Annotations.Count <= 0 && trailingWriter.Annotations.Count <= 0)
            {
                return;
            }

            writer.WriteName(Graphics.BelleTor.PdfPage.AnnotsName);
            writer.WriteArrayOpen();
            // Annots order: leading-writer annotations, then kept source annotations, then
            // trailing-writer annotations.
            leadingWriter.Annotations.WriteReferences(writer);
            if (annotations != null)
            {
                for (int k = 0; k < annotations.Length; k++)
                {
                    if (annotations[k] == null)
                    {
                        continue;
                    }

                    // A form annotation is listed only when it resolves to Retain, directly or
                    // through Inherit, so flattened and removed ones drop out. A non-form
                    // annotation is listed unless AnnotationFormField is set.
                    if (annotations[k] is global::BelleTor.Forms.Annotation)
                    {
                        switch (annotations[k].OutputBase)
                        {
                            case OutputMode.Retain:
                                {
                                    writer.WriteReference(annotations[k]);
                                    break;
                                }
                            case OutputMode.Inherit:
                                {
                                    if (annotations[k] is SignatureField)
                                    {
                                        if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Retain)
                                        {
                                            writer.WriteReference(annotations[k]);
                                        }
                                        else if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Inherit && writer.Document.GetFormSettings().Output == DocumentOutputMode.Retain)
                                        {
                                            writer.WriteReference(annotations[k]);
                                        }
                                    }
                                    else if (writer.Document.GetFormSettings().Output == DocumentOutputMode.Retain)
                                    {
                                        writer.WriteReference(annotations[k]);
                                    }

                                    break;
                                }
                        }
                    }
                    else if (!annotations[k].AnnotationFormField)
                    {
                        writer.WriteReference(annotations[k]);
                    }
                }
            }

            trailingWriter.Annotations.WriteReferences(writer);
            writer.WriteArrayClose();
        }

        /// <summary>
        /// Used when no new content is needed. Contents are written as the source held them and
        /// resources are copied without a generated stream. Unlike the merged path, every
        /// annotation, form or not, is listed only when its OutputBase resolves to Retain.
        /// </summary>
        private void WriteOriginalContents(PdfWriter writer)
        {
            if (sourcePage.Contents != null)
            {
                writer.WriteName(Graphics.BelleTor.PdfPage.ContentsName);
                sourcePage.Contents.WriteTo(writer);
            }

            WriteResources(writer, null);
            if (annotations != null)
            {
                writer.WriteName(Graphics.BelleTor.PdfPage.AnnotsName);
                writer.WriteArrayOpen();
                for (int i = 0; i < annotations.Length; i++)
                {
                    if (annotations[i] == null)
                    {
                        continue;
                    }

                    switch (annotations[i].OutputBase)
                    {
                        case OutputMode.Retain:
                            {
                                writer.WriteReference(annotations[i]);
                                break;
                            }
                        case OutputMode.Inherit:
                            {
                                if (annotations[i] is SignatureField)
                                {
                                    if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Retain)
                                    {
                                        writer.WriteReference(annotations[i]);
                                    }
                                    else if (writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Inherit && writer.Document.GetFormSettings().Output == DocumentOutputMode.Retain)
                                    {
                                        writer.WriteReference(annotations[i]);
                                    }
                                }
                                else if (writer.Document.GetFormSettings().Output == DocumentOutputMode.Retain)
                                {
                                    writer.WriteReference(annotations[i]);
                                }

                                break;
                            }
                    }
                }

                writer.WriteArrayClose();
            }
        }

        /// <summary>
        /// With no generated stream, the source resources are copied. With one, they are written
        /// together with it, or the stream is drawn alone when the source has no resources.
        /// </summary>
        private void WriteResources(PdfWriter writer, ContentStream contentStream)
        {
            if (contentStream == null)
            {
                if (sourcePage.Resources != null)
                {
                    sourcePage.Resources.WriteResources(writer);
                }
            }
            else if (sourcePage.Resources == null)
            {
                contentStream.Draw(writer);
            }
            else
            {
                sourcePage.Resources.WriteResources(writer, contentStream);
            }
        }

        internal override void DrawBackground(ContentWriter writer)
        {
            if (sourcePage.Resources != null)
            {
                // Sets the minimum name number for generated resources from the source before
                // anything is drawn, so new names start from that number.
                writer.Resources.SetMinimumNameNumber(sourcePage.Resources.MinumumNameNumber);
            }

            base.DrawBackground(writer);
            if (backgroundElements.Count > 0)
            {
                // Background elements are drawn after the base background, inside their own
                // save/restore pair.
                writer.Write_q_(true);
                backgroundElements.Draw(writer);
                writer.Write_Q(true);
            }
        }

        internal override bool HasContent(PdfWriter writer, int pageIndex)
        {
            // Background elements count as content, which sends WritePageEntries down the merged
            // path and, with logical structure on, toward tagging.
            return base.HasContent(writer, pageIndex) || backgroundElements.Count > 0;
        }

        /// <summary>
        /// Only form annotations get a tab order, and they are first packed into a trimmed array in
        /// collected order. Numbering starts at 1. Check boxes that share a FullName share one
        /// number, which assignedOrders records the first time that name appears.
        /// </summary>
        internal void AssignTabOrder()
        {
            PdfObjectBase[] pageAnnotations = annotations;
            if (pageAnnotations == null || pageAnnotations.Length == 0)
            {
                return;
            }

            global::BelleTor.Forms.Annotation[] formFields = new global::BelleTor.Forms.Annotation[pageAnnotations.Length];
            int tabOrder = 0;
            for (int i = 0; i < pageAnnotations.Length; i++)
            {
                if (pageAnnotations[i] is global::BelleTor.Forms.Annotation)
                {
                    formFields[tabOrder++] = (global::BelleTor.Forms.Annotation)pageAnnotations[i];
                }
            }

            global::BelleTor.Forms.Annotation[] trimmed = new global::BelleTor.Forms.Annotation[tabOrder];
            Array.Copy(formFields, trimmed, trimmed.Length);
            formFields = trimmed;
            if (formFields.Length == 0)
            {
                return;
            }

            tabOrder = 1;
            Dictionary<string, int> assignedOrders = new Dictionary<string, int>();
            // S uses structure order. A field whose related element has an ElementDrawOrder of 0
            // or more takes that value plus 1 (draw order 2 gives tab order 3). Other fields take
            // the running counter, which the former do not advance.
            if (sourcePage.Tabs == "S")
            {
                for (int j = 0; j < formFields.Length; j++)
                {
                    if (formFields[j] is CheckBoxFormField)
                    {
                        if (assignedOrders.ContainsKey(formFields[j].FullName))
                        {
                            formFields[j].TabOrder = assignedOrders[formFields[j].FullName];
                            continue;
                        }

                        if (formFields[j].PdfFormField.RelatedStructureElement != null && formFields[j].PdfFormField.RelatedStructureElement.ElementDrawOrder > -1)
                        {
                            formFields[j].TabOrder = formFields[j].PdfFormField.RelatedStructureElement.ElementDrawOrder + 1;
                        }
                        else
                        {
                            formFields[j].TabOrder = tabOrder++;
                        }

                        assignedOrders.Add(formFields[j].FullName, formFields[j].TabOrder);
                    }
                    else if (formFields[j].PdfFormField.RelatedStructureElement != null && formFields[j].PdfFormField.RelatedStructureElement.ElementDrawOrder > -1)
                    {
                        formFields[j].TabOrder = formFields[j].PdfFormField.RelatedStructureElement.ElementDrawOrder + 1;
                    }
                    else
                    {
                        formFields[j].TabOrder = tabOrder++;
                    }
                }

                return;
            }

            // Any other Tabs value, including null, leaves every TabOrder untouched.
            if (sourcePage.Tabs != "C" && sourcePage.Tabs != "R" && sourcePage.Tabs != "W" && sourcePage.Tabs != "A")
            {
                return;
            }

            // C sorts the fields into columns and R into rows. W and A keep the collected order.
            if (sourcePage.Tabs == "C")
            {
                SortByColumns(formFields);
            }

            if (sourcePage.Tabs == "R")
            {
                SortByRows(formFields);
            }

            // A check box repeating an earlier name reuses that number without taking a new one.
            // For example, field A, check box X, check box X, field B get 1, 2, 2, 3.
            for (int k = 0; k < formFields.Length; k++)
            {
                if (formFields[k] is CheckBoxFormField)
                {
                    if (assignedOrders.ContainsKey(formFields[k].FullName))
                    {
                        formFields[k].TabOrder = assignedOrders[formFields[k].FullName];
                        continue;
                    }

                    formFields[k].TabOrder = tabOrder;
                    assignedOrders.Add(formFields[k].FullName, tabOrder++);
                }
                else
                {
                    formFields[k].TabOrder = tabOrder++;
                }
            }
        }

        /// <summary>
        /// Needs a non-empty array, which AssignTabOrder guarantees. The method sorts all fields by
        /// left edge. A field more than half the width of the column's first field to its right
        /// starts a new column, and the finished column is then sorted by Top. Example: a first
        /// field at left 100 with width 40 gives a threshold of 20, so left 115 stays in the column
        /// and left 125 starts a new one.
        /// </summary>
        private void SortByColumns(global::BelleTor.Forms.Annotation[] formfields)
        {
            SortByLeft(formfields, 0, formfields.Length);
            int groupStart = 0;
            float threshold = formfields[0].PdfFormField.Width / 2f;
            for (int i = 1; i < formfields.Length; i++)
            {
                if (formfields[i].PdfFormField.Rectangle.Left.GetFloatValue() - formfields[groupStart].PdfFormField.Rectangle.Left.GetFloatValue() > threshold)
                {
                    SortByTop(formfields, groupStart, i);
                    groupStart = i;
                    threshold = formfields[i].PdfFormField.Width / 2f;
                }
            }

            SortByTop(formfields, groupStart, formfields.Length);
        }

        /// <summary>
        /// Bubble sort over [start, stop) by ascending left edge. The strict comparison keeps
        /// fields with equal edges in their earlier order.
        /// </summary>
        private void SortByLeft(global::BelleTor.Forms.Annotation[] formfields, int start, int stop)
        {
            for (int i = start; i < stop; i++)
            {
                for (int j = start; j < stop + start - i - 1; j++)
                {
                    if (formfields[j].PdfFormField.Rectangle.Left.GetFloatValue() > formfields[j + 1].PdfFormField.Rectangle.Left.GetFloatValue())
                    {
                        global::BelleTor.Forms.Annotation swap = formfields[j];
                        formfields[j] = formfields[j + 1];
                        formfields[j + 1] = swap;
                    }
                }
            }
        }

        /// <summary>
        /// The same bubble sort, but ordered by descending Top, so the largest Top value comes
        /// first.
        /// </summary>
        private void SortByTop(global::BelleTor.Forms.Annotation[] formfields, int start, int stop)
        {
            for (int i = start; i < stop; i++)
            {
                for (int j = start; j < stop + start - i - 1; j++)
                {
                    if (formfields[j].PdfFormField.Rectangle.Top.GetFloatValue() < formfields[j + 1].PdfFormField.Rectangle.Top.GetFloatValue())
                    {
                        global::BelleTor.Forms.Annotation swap = formfields[j];
                        formfields[j] = formfields[j + 1];
                        formfields[j + 1] = swap;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SortByColumns. Fields are sorted by descending Top, and a field more than half
        /// the row starter's height below that starter begins a new row. Each finished row is then
        /// sorted by left edge. Example: a starter at top 700 with height 20 gives a threshold of
        /// 10, so top 692 stays in the row and top 688 starts a new one.
        /// </summary>
        private void SortByRows(global::BelleTor.Forms.Annotation[] formfields)
        {
            SortByTop(formfields, 0, formfields.Length);
            int groupStart = 0;
            float threshold = formfields[0].PdfFormField.Height / 2f;
            for (int i = 1; i < formfields.Length; i++)
            {
                if (formfields[groupStart].PdfFormField.Rectangle.Top.GetFloatValue() - formfields[i].PdfFormField.Rectangle.Top.GetFloatValue() > threshold)
                {
                    SortByLeft(formfields, groupStart, i);
                    groupStart = i;
                    threshold = formfields[i].PdfFormField.Height / 2f;
                }
            }

            SortByLeft(formfields, groupStart, formfields.Length);
        }

        public ElementCollection BackgroundElements
        {
            get
            {
                return backgroundElements;
            }
        }

        internal override ConditionalPdfPage PdfPage
        {
            get
            {
                return sourcePage;
            }
        }

        /// <summary>
        /// Reports the value from the latest WritePageEntries call, and true before the first call.
        /// </summary>
        internal override bool IsPageTaggable
        {
            get
            {
                return isPageTaggable;
            }
        }
    }
}
