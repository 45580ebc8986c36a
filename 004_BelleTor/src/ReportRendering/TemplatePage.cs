/*
 * Draws fixed-layout report pages into PDF, optionally on top of an imported PDF page, and
 * supplies the text, line, barcode and link elements placed on those pages. TemplatePage extends
 * FixedPageContainer, which extends PageTemplateContainer. BeginPage runs down that chain:
 * TemplatePage reserves resource names, FixedPageContainer sets up structure tags,
 * PageTemplateContainer draws section and document templates, and then FixedPageContainer draws
 * its element collection. DrawPage writes a template stream that positions the imported page, then
 * the imported page's own streams, then the report content stream. The element classes carry a
 * relationship id and answer AdjustHeight and CreateSplit, which tell the page splitter whether to
 * split, relocate or shorten them.
 */
using App.Pagination;
using App.Tables;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;
using BelleTor.PageElements;
using BelleTor.PageElements.BarCoding;
using Graphics.BelleTor;
using PdfMerging;
using ReportRendering;
using System;
using System.Linq;
using System.Text;
using Units;

namespace ReportRendering
{
    /// <summary>
    /// Page whose content is a fixed ElementCollection, drawn after the base page and its templates
    /// so the elements paint above them.
    /// </summary>
    internal class FixedPageContainer : PageTemplateContainer
    {
        private ElementCollection elements;
        private AggregatePageLayout fixedPage;

        /// <summary>
        /// Page size comes from the layout, so the PDF page matches what the fixed page was laid
        /// out for.
        /// </summary>
        internal FixedPageContainer(AggregatePageLayout fixedPage, ElementCollection elements) : base(fixedPage.PageDimensions)
        {
            this.elements = elements;
            this.fixedPage = fixedPage;
        }

        /// <summary>
        /// In tagged documents, creates the Document structure element once per DocumentWriter and
        /// a Figure element per writer. Each is created only when no container tag is set, so a
        /// caller that already set ContainerTag, such as TemplatePage.DrawTaggedPage, keeps its own
        /// figure. The base call must come before DrawElements so templates are drawn underneath
        /// the fixed elements.
        /// </summary>
        internal override void BeginPage(ContentWriter writer)
        {
            if (writer.Document.Tag != null)
            {
                if (writer.DocumentWriter.ContainerTag == null)
                {
                    // Later pages find this element already set and attach their figures to the
                    // same document root.
                    writer.DocumentWriter.ContainerTag = new StructureElement(new StructureTagElement(fixedPage.DocumentLayout.Id, StructureTagType.Document));
                }
                if (writer.ContainerTag == null)
                {
                    StructureElement figure = new StructureElement(new StructureTagElement(fixedPage.Id, StructureTagType.Figure));
                    writer.ContainerTag = figure;
                    // The figure hangs under the document element, which gives the tree Document,
                    // then Figure, then the page content.
                    figure.Parent = writer.DocumentWriter.ContainerTag;
                    Graphics.BelleTor.Attribute layout = new Graphics.BelleTor.Attribute(AttributeOwner.Layout);
                    // Bounding box order is left, bottom, right, top, taken from the page body
                    // rather than the full page edge.
                    layout.SetBoundingBox(writer.Page.Dimensions.Body.Left, writer.Page.Dimensions.Body.Bottom, writer.Page.Dimensions.Body.Right, writer.Page.Dimensions.Body.Top);
                    writer.ContainerTag.AttributeLists.Add(layout);
                }
            }
            base.BeginPage(writer);
            elements.DrawElements(writer);
        }

        internal AggregatePageLayout FixedPage
        {
            get { return fixedPage; }
        }
    }

    /// <summary>
    /// PdfPage that can carry a TemplateSection from the layout context and lays it out whenever a
    /// page begins.
    /// </summary>
    internal class PageTemplateContainer : PdfPage
    {
        private TemplateSection template;
        private bool layoutPartFirstPage;
        private bool layoutPartLastPage;

        internal PageTemplateContainer(PageDimensions dimensions) : base(dimensions)
        {
        }

        /// <summary>
        /// Replaces the template with the context's; a null context template means no template is
        /// laid out for this page.
        /// </summary>
        internal void SetTemplate(BelleTor.LayoutEngine.LayoutContext context)
        {
            template = context.Template;
        }

        /// <summary>
        /// Tagged documents take BeginTaggedPage, which makes the same base call and template
        /// layout itself; the early return keeps them from running twice.
        /// </summary>
        internal override void BeginPage(ContentWriter writer)
        {
            if (writer.Document.Tag != null)
            {
                BeginTaggedPage(writer);
                return;
            }
            base.BeginPage(writer);
            if (template != null)
            {
                template.LayoutRecord(this, writer);
            }
        }

        /// <summary>
        /// Decides whether template content can appear: this page's own template, the document
        /// template or stamp when ApplyDocumentTemplate is set, or the current section's template
        /// or stamp when ApplySectionTemplate is set. If so, or if a subclass supplies
        /// PdfPageStrElement, a structure element is pushed as the writer's ContainerTag around the
        /// template drawing and popped afterwards. That way template output nests under its own
        /// element instead of the page figure.
        /// </summary>
        private void BeginTaggedPage(ContentWriter writer)
        {
            bool hasTemplate = template != null
                || (ApplyDocumentTemplate && (writer.Document.Template != null || writer.Document.StampTemplate != null))
                || (ApplySectionTemplate && writer.DocumentWriter.CurrentSection != null
                    && (writer.DocumentWriter.CurrentSection.Template != null || writer.DocumentWriter.CurrentSection.StampTemplate != null));

            if (hasTemplate || PdfPageStrElement != null)
            {
                StructureElement element = null;
                if (PdfPageStrElement != null)
                {
                    // For TemplatePage this is the untyped group element built in DrawTaggedPage,
                    // so template content joins the imported page's group rather than a new
                    // element.
                    element = PdfPageStrElement.Parent;
                }
                else
                {
                    element = new StructureElement();
                }
                // Push: the new container sits under the current one; the parent is restored
                // further down under the same condition.
                element.Parent = writer.ContainerTag;
                writer.ContainerTag = element;
            }
            base.BeginPage(writer);
            if (template != null)
            {
                template.LayoutRecord(this, writer);
            }
            if (hasTemplate || PdfPageStrElement != null)
            {
                // Only an element that nothing has typed yet gets the Section tag named
                // "Template"; a typed container keeps its type.
                if (writer.ContainerTag.TagType == null)
                {
                    writer.ContainerTag.SetTagType(new StructureTagElement("Template", StructureTagType.Section));
                }
                // Pop back to the parent so elements drawn later are not nested inside the
                // template element.
                writer.ContainerTag = writer.ContainerTag.Parent;
            }
        }

        internal bool LayoutPartFirstPage
        {
            get { return layoutPartFirstPage; }
            set
            {
                layoutPartFirstPage = value;
            }
        }

        internal bool LayoutPartLastPage
        {
            get { return layoutPartLastPage; }
            set
            {
                layoutPartLastPage = value;
            }
        }

        internal TemplateSection Template
        {
            get { return template; }
        }

        /// <summary>
        /// Null by default, which makes BeginTaggedPage wrap content only when a template exists;
        /// TemplatePage returns its template figure here.
        /// </summary>
        internal virtual StructureElement PdfPageStrElement
        {
            get { return null; }
        }
    }

    /// <summary>
    /// ShapeElement text that can grow during expansion, receive new text through IBarcodeRenderer,
    /// and split across pages when its layout element allows it.
    /// </summary>
    internal class SplittableText : ShapeElement, IExpandableElement, IBarcodeRenderer
    {
        private short relationshipId;
        private bool splittable;

        internal SplittableText(SplittableText source) : base(source)
        {
            relationshipId = source.RelationshipId;
            splittable = source.Splittable;
        }

        /// <summary>
        /// Relationship id and the splittable flag come from the layout TextArea; the copy
        /// constructors carry both over.
        /// </summary>
        internal SplittableText(BelleTor.LayoutEngine.LayoutElements.TextArea layoutElement, char[] text) : base(layoutElement, text)
        {
            relationshipId = layoutElement.RelationshipId;
            splittable = layoutElement.Splittable;
        }

        /// <summary>
        /// Used by CreateSplit to make the continuation piece at a new position and height.
        /// </summary>
        internal SplittableText(SplittableText source, float x, float y, float height) : base(source, x, y, height)
        {
            relationshipId = source.RelationshipId;
            splittable = source.Splittable;
        }

        void IExpandableElement.Render(ExpansionState state)
        {
            float requiredHeight = new ShapeElement.TextLines(this, InternalText.ToCharArray(), 0).GetRequiredHeight(0);
            if (requiredHeight > Height)
            {
                state.Append(Length2.Convert(Y), Length2.Convert(Y + Height), Length2.Convert(requiredHeight - Height));
                Height = requiredHeight;
            }
        }

        /// <summary>
        /// Clearing TextParsed forces the next LayoutLines call to reparse the new text from
        /// scratch; isSplit is not used.
        /// </summary>
        void IBarcodeRenderer.Write(char[] text, bool isSplit)
        {
            TextParsed = false;
            InternalText = new string(text);
        }

        internal override Length2 AdjustHeight(Length2 available)
        {
            if (Splittable)
            {
                LayoutLines((float)Length2.Convert(available));
                if (LineCount == 0)
                {
                    // Parse state is reset so a later layout on another page starts again from the
                    // first line.
                    TextParsed = false;
                    return LayoutPartBuilder.SplitActionSplit;
                }
                return Length2.Convert(Lines.GetHeight(0, LineCount));
            }
            return LayoutPartBuilder.SplitActionSplit;
        }

        /// <summary>
        /// Shortens this element to the split position and returns the overflow as a new element at
        /// y 0 on the next part. For example, an original height of 100 split at 40 keeps 40.001
        /// here and gives the remainder 59.999. Returns null when no text overflows, so nothing
        /// carries over.
        /// </summary>
        internal override DocumentElement CreateSplit(Length2 splitPosition)
        {
            float originalHeight = Height;
            TextParsed = false;
            // The small extra 0.001 keeps a line whose bottom lies exactly on the split position
            // from being treated as overflow through float rounding.
            Height = (float)Length2.Convert(splitPosition) + 0.001f;
            TextParsed = true;
            if (HasOverflowText())
            {
                return new SplittableText(this, X, 0f, originalHeight - Height);
            }
            return null;
        }

        /// <summary>
        /// Reparses only when the text was never parsed or the style changed since the last parse,
        /// and then resets the start line and offset. The line count is then taken from
        /// StartLineIndex for the given height on every call.
        /// </summary>
        internal void LayoutLines(float height)
        {
            if (!TextParsed || !ParsedStyle.Equals(Style))
            {
                ParsedStyle = new TextStyleInfo(Style);
                Lines = new ShapeElement.TextLines(this, InternalText.ToCharArray(), 0);
                StartLineIndex = 0;
                YOffset = 0f;
                LineCount = Lines.CountLines(height, 0);
                RequiredHeight = Lines.GetRequiredHeight(0);
                TextParsed = true;
            }
            if (TextParsed)
            {
                LineCount = Lines.CountLines(height, StartLineIndex);
            }
        }

        internal override DocumentElement Clone()
        {
            return new SplittableText(this);
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }

        internal override bool Splittable
        {
            get { return splittable; }
        }
    }

    /// <summary>
    /// Fixed page that draws an imported PDF page underneath the report elements, centred and
    /// rotated to fit, and merges the imported page's contents, resources and annotations into the
    /// output page.
    /// </summary>
    internal class TemplatePage : FixedPageContainer
    {
        private ConditionalPdfPage templatePage;
        private StructureElement structureElement;
        private PdfObjectBase[] templateAnnotations;

        internal TemplatePage(AggregatePageLayout fixedPage, ElementCollection elements) : base(fixedPage, elements)
        {
            // Rotation is taken from the imported page. Its annotations are collected only when it
            // has some and the layout asks to preserve template links.
            templatePage = fixedPage.Template;
            if (templatePage != null)
            {
                Rotate = templatePage.GetRotation();
                if (templatePage.Annotations != null && fixedPage.PreserveTemplateLinks)
                {
                    templateAnnotations = templatePage.Annotations.CollectAnnotations(fixedPage.PreserveTemplateLinks, templatePage.PageIndex);
                }
            }
        }

        /// <summary>
        /// Two content writers share one resource stream. The template writer, in ContentBuffer,
        /// saves state and writes the transform for the imported page. The content writer, in
        /// SecondaryContentBuffer, begins with Write_Q and then holds the report content. In the
        /// Contents array the imported page's streams sit between the two, so the transform applies
        /// to the imported page and is ended before report content draws.
        /// </summary>
        internal override void DrawPage(PdfWriter writer, int pageNumber, int pageTotal)
        {
            if (writer.Document.Tag != null)
            {
                DrawTaggedPage(writer, pageNumber, pageTotal);
                return;
            }
            ContentStream resources = new ContentStream();
            ContentWriter templateWriter = new ContentWriter(this, resources, writer, writer.ContentBuffer, pageNumber, pageTotal);
            Dimensions.WriteSaveRotation(templateWriter);
            WriteTemplateTransform(templateWriter);
            ContentWriter contentWriter = new ContentWriter(this, resources, writer, writer.SecondaryContentBuffer, pageNumber, pageTotal);
            contentWriter.Write_Q(false);
            BeginPage(contentWriter);
            DrawPageContent(contentWriter);
            // License requirements from both writers are registered before the trial check, which
            // reads the resulting RequiredLicenseLevel.
            writer.Document.RequireLicense(contentWriter.RequiredLicenseLevel);
            writer.Document.RequireLicense(templateWriter.RequiredLicenseLevel);
            // Trial documents get either a notice after a plain Finish, or a watermark after
            // FinishPrefixed, depending on the required license level.
            if (writer.Document.IsTrial())
            {
                if (writer.Document.RequiredLicenseLevel == 4)
                {
                    templateWriter.Finish();
                    contentWriter.WriteTrialNotice();
                    contentWriter.Finish();
                }
                else
                {
                    templateWriter.FinishPrefixed();
                    contentWriter.WriteTrialWatermark();
                    contentWriter.Finish();
                }
            }
            else
            {
                templateWriter.Finish();
                contentWriter.Finish();
            }
            // Contents order is template stream, imported page contents, then content stream; this
            // order is what layers the report above the imported page.
            writer.WriteName(Graphics.BelleTor.PdfPage.ContentsKey);
            writer.WriteArrayOpen();
            writer.WriteReferenceUnique(templateWriter);
            if (templatePage.Contents != null)
            {
                // An array of streams is written item by item into the open array and a single
                // reference is written as is; any other kind of object is left out.
                if (templatePage.Contents.PdfObjectType == PdfObjectKind.Array)
                {
                    ((PdfArray)(object)templatePage.Contents).WriteItems(writer);
                }
                else if (templatePage.Contents.PdfObjectType == PdfObjectKind.Reference)
                {
                    templatePage.Contents.WriteTo(writer);
                }
            }
            writer.WriteReferenceUnique(contentWriter);
            writer.WriteArrayClose();
            WriteResources(writer, resources);
            // Annots is written only when one of the three sources has entries; null slots among
            // the template annotations are skipped.
            if (templateWriter.Annotations.Count > 0 || contentWriter.Annotations.Count > 0 || templateAnnotations != null)
            {
                writer.WriteName(Graphics.BelleTor.PdfPage.AnnotsKey);
                writer.WriteArrayOpen();
                if (templateWriter.Annotations.Count > 0)
                {
                    templateWriter.Annotations.WriteReferences(writer);
                }
                if (contentWriter.Annotations.Count > 0)
                {
                    contentWriter.Annotations.WriteReferences(writer);
                }
                if (templateAnnotations != null)
                {
                    for (int i = 0; i < templateAnnotations.Length; i++)
                    {
                        if (templateAnnotations[i] != null)
                        {
                            writer.WriteReference(templateAnnotations[i]);
                        }
                    }
                }
                writer.WriteArrayClose();
            }
        }

        /// <summary>
        /// Tagged variant of DrawPage. It builds Document, then a page Figure with the body
        /// bounding box, then an untyped group, then a Figure for the imported page. The template
        /// stream is marked with the next MCID and bound in the parent tree under StructParent.
        /// Setting the content writer's ContainerTag to the page figure makes FixedPageContainer
        /// reuse it, and the group becomes the container for section and document templates.
        /// </summary>
        private void DrawTaggedPage(PdfWriter writer, int pageNumber, int pageTotal)
        {
            if (writer.Document.StructureTreeRoot != null)
            {
                // This page takes the next StructParent key; the document count is advanced only
                // at the end, where StructParents is written.
                StructParent = writer.Document.StructParentCount;
                writer.Document.StructureTreeRoot.AddParentTreeEntry(StructParent, writer.GetObjectNumber());
            }
            if (writer.ContainerTag == null)
            {
                writer.ContainerTag = new StructureElement(new StructureTagElement(FixedPage.DocumentLayout.Id, StructureTagType.Document));
            }
            StructureElement figure = new StructureElement(new StructureTagElement(FixedPage.Id, StructureTagType.Figure));
            figure.Parent = writer.ContainerTag;
            Graphics.BelleTor.Attribute pageLayout = new Graphics.BelleTor.Attribute(AttributeOwner.Layout);
            pageLayout.SetBoundingBox(Dimensions.Body.Left, Dimensions.Body.Bottom, Dimensions.Body.Right, Dimensions.Body.Top);
            figure.AttributeLists.Add(pageLayout);
            StructureElement group = new StructureElement();
            group.Parent = figure;
            structureElement = new StructureElement(StructureTagType.Figure);
            Graphics.BelleTor.Attribute templateLayout = new Graphics.BelleTor.Attribute(AttributeOwner.Layout);
            templateLayout.SetBoundingBox(Dimensions.Body.Left, Dimensions.Body.Bottom, Dimensions.Body.Right, Dimensions.Body.Top);
            structureElement.AttributeLists.Add(templateLayout);
            structureElement.Parent = group;
            ContentStream resources = new ContentStream();
            ContentWriter templateWriter = new ContentWriter(this, resources, writer, writer.ContentBuffer, pageNumber, pageTotal);
            if (writer.Document.Tag != null)
            {
                templateWriter.BeginTaggedContent(structureElement.TagType);
                // The MCID is increased before it is written, so it is one above the writer's
                // previous value.
                templateWriter.McidPageElement = templateWriter.McidPageElement + 1;
                templateWriter.WriteMarkedContentId(templateWriter.McidPageElement);
                templateWriter.EndTaggedContentProperties();
            }
            Dimensions.WriteSaveRotation(templateWriter);
            WriteTemplateTransform(templateWriter);
            ContentWriter contentWriter = new ContentWriter(this, resources, writer, writer.SecondaryContentBuffer, pageNumber, pageTotal);
            contentWriter.Write_Q(false);
            if (writer.Document.Tag != null)
            {
                // Closes the marked content opened in the template writer. Since the imported
                // page's streams lie between the two writers, the marked section covers the
                // imported page's content.
                contentWriter.EndTaggedContent();
                writer.Document.StructureTreeRoot.AddElement(structureElement);
                // Report content continues MCID numbering after the template's id, so ids on this
                // page do not repeat.
                contentWriter.McidPageElement = templateWriter.McidPageElement;
                structureElement.KEntryList.Add(new McidReference(templateWriter.McidPageElement, StructParent, 0, writer.DrawOrder));
                writer.Document.StructureTreeRoot.BindMarkedContent(StructParent, templateWriter.McidPageElement, structureElement);
                contentWriter.ContainerTag = figure;
            }
            BeginPage(contentWriter);
            DrawPageContent(contentWriter);
            writer.Document.RequireLicense(contentWriter.RequiredLicenseLevel);
            writer.Document.RequireLicense(templateWriter.RequiredLicenseLevel);
            if (writer.Document.IsTrial())
            {
                // In this path every trial document gets FinishPrefixed and a watermark, with no
                // branch on license level.
                templateWriter.FinishPrefixed();
                contentWriter.WriteTrialWatermark();
                contentWriter.Finish();
            }
            else
            {
                templateWriter.Finish();
                contentWriter.Finish();
            }
            writer.WriteName(Graphics.BelleTor.PdfPage.ContentsKey);
            writer.WriteArrayOpen();
            writer.WriteReferenceUnique(templateWriter);
            if (templatePage.Contents != null)
            {
                if (templatePage.Contents.PdfObjectType == PdfObjectKind.Array)
                {
                    ((PdfArray)(object)templatePage.Contents).WriteItems(writer);
                }
                else if (templatePage.Contents.PdfObjectType == PdfObjectKind.Reference)
                {
                    templatePage.Contents.WriteTo(writer);
                }
            }
            writer.WriteReferenceUnique(contentWriter);
            writer.WriteArrayClose();
            WriteResources(writer, resources);
            if (templateWriter.Annotations.Count > 0 || contentWriter.Annotations.Count > 0 || templateAnnotations != null)
            {
                writer.WriteName(Graphics.BelleTor.PdfPage.AnnotsKey);
                writer.WriteArrayOpen();
                if (templateWriter.Annotations.Count > 0)
                {
                    templateWriter.Annotations.WriteReferences(writer);
                }
                if (contentWriter.Annotations.Count > 0)
                {
                    contentWriter.Annotations.WriteReferences(writer);
                }
                if (templateAnnotations != null)
                {
                    for (int i = 0; i < templateAnnotations.Length; i++)
                    {
                        if (templateAnnotations[i] != null)
                        {
                            writer.WriteReference(templateAnnotations[i]);
                        }
                    }
                }
                writer.WriteArrayClose();
            }
            // Records the StructParents key and moves the document count past this page for the
            // next tagged page.
            if (contentWriter.IsStructParentsRequired || writer.Document.Tag != null)
            {
                writer.Document.StructParentCount = StructParent + 1;
                writer.WriteName(Graphics.BelleTor.PdfPage.StructParentsKey);
                writer.WriteNumber(StructParent);
            }
        }

        /// <summary>
        /// Centres the imported page inside this page's edge box and rotates it by Rotate, writing
        /// a translation followed by the rotation matrix. For example, at 0 degrees with widths 612
        /// and 595, heights 792 and 842 and both template edges at 0, x is (612-595)/2 = 8.5 and y
        /// is (792-842)/2 = -25. When Rotate is none of the listed angles, no transform is written.
        /// </summary>
        private void WriteTemplateTransform(ContentWriter writer)
        {
            float left = templatePage.GetDimensions().Edge.Left;
            float top = templatePage.GetDimensions().Edge.Top;
            float x;
            float y;
            switch (Rotate)
            {
                case 0:
                    x = (Dimensions.Width - templatePage.GetDimensions().Width) / 2f + Dimensions.Edge.Left - left;
                    y = (Dimensions.Edge.Height - templatePage.GetDimensions().Height) / 2f + Dimensions.Edge.Top - top;
                    writer.Write_cm(x, y);
                    writer.Write_cm(1f, 0f, 0f, 1f);
                    break;
                case 90:
                case -270:
                    // For quarter turns the template's width and height swap roles, and its edge
                    // top and left swap between the x and y offsets.
                    x = (Dimensions.Width - templatePage.GetDimensions().Height) / 2f + Dimensions.Edge.Left - top;
                    y = (Dimensions.Edge.Height + templatePage.GetDimensions().Width) / 2f + Dimensions.Edge.Top + left;
                    writer.Write_cm(x, y);
                    writer.Write_cm(0f, -1f, 1f, 0f);
                    break;
                case 180:
                case -180:
                    x = (Dimensions.Width + templatePage.GetDimensions().Width) / 2f + Dimensions.Edge.Left + left;
                    y = (Dimensions.Edge.Height + templatePage.GetDimensions().Height) / 2f + Dimensions.Edge.Top + top;
                    writer.Write_cm(x, y);
                    writer.Write_cm(-1f, 0f, 0f, -1f);
                    break;
                case 270:
                case -90:
                    x = (Dimensions.Width + templatePage.GetDimensions().Height) / 2f + Dimensions.Edge.Left + top;
                    y = (Dimensions.Edge.Height - templatePage.GetDimensions().Width) / 2f + Dimensions.Edge.Top - left;
                    writer.Write_cm(x, y);
                    writer.Write_cm(0f, 1f, -1f, 0f);
                    break;
            }
        }

        /// <summary>
        /// Combines resources: only the imported page's when ours is null, only ours when the
        /// imported page has none, and otherwise the imported page writes a merged dictionary that
        /// includes ours.
        /// </summary>
        private void WriteResources(PdfWriter writer, ContentStream resources)
        {
            if (resources == null)
            {
                if (templatePage.Resources != null)
                {
                    templatePage.Resources.WriteResources(writer);
                }
            }
            else if (templatePage.Resources == null)
            {
                resources.Draw(writer);
            }
            else
            {
                templatePage.Resources.WriteResources(writer, resources);
            }
        }

        /// <summary>
        /// Raises the starting number for generated resource names to the imported page's minimum,
        /// so names made for report content do not clash with names its streams use. This must
        /// happen before base.BeginPage draws anything.
        /// </summary>
        internal override void BeginPage(ContentWriter writer)
        {
            if (templatePage.Resources != null)
            {
                writer.Resources.SetMinimumNameNumber(templatePage.Resources.MinumumNameNumber);
            }
            base.BeginPage(writer);
        }

        internal override ConditionalPdfPage PdfPage
        {
            get { return templatePage; }
        }

        /// <summary>
        /// Set only by DrawTaggedPage; before that it is null, and BeginTaggedPage uses its parent
        /// group as the template container.
        /// </summary>
        internal override StructureElement PdfPageStrElement
        {
            get { return structureElement; }
        }
    }

    /// <summary>
    /// Text block that is never shortened to fit a page. AdjustHeight always asks for a split
    /// action, and the relationship id stays short.MinValue until SetRelationshipId is called.
    /// </summary>
    internal class FixedText : BelleTor.PageElements.TextBlockElement
    {
        private short relationshipId = short.MinValue;

        internal FixedText(String text, Single x, Single y, Single width, Single height, PdfFont font, Single fontSize, TextAlignment align, Color2 textColor)
            : base(text, x, y, width, height, font, fontSize, align, textColor)
        {
        }

        internal override Length2 AdjustHeight(Length2 available)
        {
            return LayoutPartBuilder.SplitActionSplit;
        }

        /// <summary>
        /// Copies constructor values plus vertical alignment, underline, direction and the
        /// relationship id, so a clone placed on another page part behaves the same.
        /// </summary>
        internal override DocumentElement Clone()
        {
            FixedText copy = new FixedText(Text, X, Y, Width, Height, Font, FontSize, Align, TextColor);
            copy.VAlign = VAlign;
            copy.Underline = Underline;
            copy.RightToLeft = RightToLeft;
            copy.relationshipId = relationshipId;
            return copy;
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }

        internal void SetRelationshipId(short id)
        {
            relationshipId = id;
        }
    }

    /// <summary>
    /// Line whose vertical endpoints are Length2 values and which can be cut at a page break. After
    /// a split, Length2.MaxValue marks the endpoint that belongs at the top of the next page.
    /// </summary>
    internal class LineElement : BelleTor.PageElements.LineElement
    {
        private short relationshipId = short.MinValue;

        internal LineElement(float x1, float y1, float x2, float y2, float width, Color2 color, DashPattern pattern)
            : base(x1, y1, x2, y2, width, color, pattern)
        {
        }

        internal LineElement(BelleTor.PageElements.LineElement source, Length2 y1, Length2 y2) : base(source, y1, y2)
        {
            relationshipId = source.RelationshipId;
        }

        internal LineElement(LineElement source) : base(source)
        {
            relationshipId = source.relationshipId;
        }

        /// <summary>
        /// Each endpoint moves by the expansion at its own position, so a line crossing an expanded
        /// region is stretched rather than shifted.
        /// </summary>
        internal override void ApplyState(DrawContext context)
        {
            TPointY1 = Length2.Add(TPointY1, context.GetExpansion(TPointY1));
            TPointY2 = Length2.Add(TPointY2, context.GetExpansion(TPointY2));
        }

        internal override void ApplyFormatting(App.Pagination.LayoutContext context)
        {
        }

        /// <summary>
        /// Lines are not shortened to fit; the splitter is asked to relocate them.
        /// </summary>
        internal override Length2 AdjustHeight(Length2 available)
        {
            return LayoutPartBuilder.SplitActionRelocate;
        }

        internal override void MoveUp(Length2 offset)
        {
            TPointY1 = Length2.Subtract(TPointY1, offset);
            TPointY2 = Length2.Subtract(TPointY2, offset);
        }

        /// <summary>
        /// An endpoint marked MaxValue becomes 0, the top of the new part, and only the other
        /// endpoint moves up by the offset. For example, with Y1 at MaxValue, Y2 at 300 and an
        /// offset of 200, the result is Y1 0 and Y2 100.
        /// </summary>
        internal override void MoveUpAfterSplit(Length2 offset)
        {
            if (Length2.Equal(TPointY1, Length2.MaxValue))
            {
                TPointY1 = Length2.Zero;
                TPointY2 = Length2.Subtract(TPointY2, offset);
                return;
            }
            if (Length2.Equal(TPointY2, Length2.MaxValue))
            {
                TPointY2 = Length2.Zero;
                TPointY1 = Length2.Subtract(TPointY1, offset);
                return;
            }
            TPointY1 = Length2.Subtract(TPointY1, offset);
            TPointY2 = Length2.Subtract(TPointY2, offset);
        }

        /// <summary>
        /// Cuts the line at a position relative to Top. The endpoint beyond the cut is clamped to
        /// it here, and the remainder runs from the cut to that endpoint's old value. For example,
        /// with Top 100, Y1 150, Y2 400 and a split at 200, the cut is 300: Y2 becomes 300 and the
        /// remainder runs from 300 to 400.
        /// </summary>
        internal override DocumentElement CreateSplit(Length2 splitPosition)
        {
            splitPosition = Length2.Add(splitPosition, Top);
            LineElement remainder;
            if (Length2.GreaterThan(TPointY1, splitPosition))
            {
                Length2 originalY1 = TPointY1;
                TPointY1 = splitPosition;
                remainder = new LineElement(this, originalY1, splitPosition);
            }
            else
            {
                Length2 originalY2 = TPointY2;
                TPointY2 = splitPosition;
                remainder = new LineElement(this, splitPosition, originalY2);
            }
            // A remainder that does not start at 0 gets its smaller endpoint marked MaxValue, so
            // MoveUpAfterSplit pins it to the new top. Equal endpoints collapse to a zero-length
            // line at 0.
            if (Length2.GreaterThan(remainder.Top, Length2.Zero))
            {
                if (Length2.GreaterThan(remainder.TPointY2, remainder.TPointY1))
                {
                    remainder.TPointY1 = Length2.MaxValue;
                }
                else if (Length2.GreaterThan(remainder.TPointY1, remainder.TPointY2))
                {
                    remainder.TPointY2 = Length2.MaxValue;
                }
                else
                {
                    remainder.TPointY1 = Length2.Zero;
                    remainder.TPointY2 = Length2.Zero;
                }
            }
            return remainder;
        }

        internal override DocumentElement Clone()
        {
            return new LineElement(this);
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }

        internal void SetRelationshipId(short id)
        {
            relationshipId = id;
        }
    }

    /// <summary>
    /// Page element for a BarCodeElement. Text arrives through IBarcodeRenderer.Write, is adjusted
    /// by the layout element's value setting, stored as the barcode value and reported back through
    /// RaiseValueSet.
    /// </summary>
    internal class BarcodeElement2 : PageElementBase, IBarcodeRenderer
    {
        private short relationshipId;
        private BarcodeLayoutElement layoutElement;
        private BarCodeElement barcode;

        internal BarcodeElement2(BarCodeElement barcode, BarcodeLayoutElement layoutElement) : base(layoutElement.X, layoutElement.Y, layoutElement.Height)
        {
            Barcode = barcode;
            this.layoutElement = layoutElement;
            relationshipId = layoutElement.RelationshipId;
        }

        internal BarCodeElement Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
            }
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }

        void IBarcodeRenderer.Write(char[] text, bool isSplit)
        {
            text = layoutElement.ApplyValueSetting(text);
            Barcode.Value = new string(text);
            layoutElement.RaiseValueSet(text, this);
        }

        /// <summary>
        /// The barcode's license level is registered on the writer before drawing, so the
        /// document's trial handling can take it into account.
        /// </summary>
        protected override void DrawRotated(ContentWriter writer)
        {
            writer.RequireLicense(Barcode.RequiredLicenseLevel);
            Barcode.Draw(writer);
        }
    }
}
namespace BelleTor.LayoutEngine.Layout
{
    /// <summary>
    /// Link element whose target URL can be filled in at render time. Write resolves the URL from
    /// text through the layout element and reports it with RaiseUrlSet.
    /// </summary>
    internal class UrlLinkElement : PageElementBase, IBarcodeRenderer
    {
        private short relationshipId;
        private BelleTor.LayoutEngine.LayoutElements.UrlLinkElement linkElement;
        private String url;

        internal UrlLinkElement(BelleTor.LayoutEngine.LayoutElements.UrlLinkElement link, String url) : base(link.X, link.Y, link.Height)
        {
            linkElement = link;
            this.url = url;
            relationshipId = link.RelationshipId;
        }


        public String Url
        {
            get { return url; }
            set
            {
                url = value;
            }
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }

        void IBarcodeRenderer.Write(Char[] text, Boolean isSplit)
        {
            url = linkElement.ResolveUrl(text);
            linkElement.RaiseUrlSet(url, this);
        }

        /// <summary>
        /// The link rectangle uses the layout element's position and size, not this element's, with
        /// a URI action for the current url.
        /// </summary>
        protected override void DrawRotated(ContentWriter writer)
        {
            RectangleElement link = new RectangleElement(linkElement.X, linkElement.Y, linkElement.Width, linkElement.Height, new UriAction(url));
            link.Draw(writer);
        }
    }
}
namespace ReportRendering
{
    /// <summary>
    /// Page-numbering label that is never shortened to fit. Clone copies angle, alignment,
    /// underline, both page offsets and the relationship id, which stays Int16.MinValue unless set
    /// through a clone.
    /// </summary>
    internal class RotatedText : BelleTor.PageElements.PageNumberingLabelElement
    {
        private short relationshipId = Int16.MinValue;

        internal RotatedText(String text, Single x, Single y, Single width, Single height, PdfFont font, Single fontSize, TextAlignment align, Color2 textColor, Boolean rightToLeft)
            : base(text, x, y, width, height, font, fontSize, align, textColor, rightToLeft)
        {
        }

        internal override Length2 AdjustHeight(Length2 space)
        {
            return LayoutPartBuilder.SplitActionSplit;
        }

        internal override DocumentElement Clone()
        {
            RotatedText module = new RotatedText(Text, X, Y, Width, Height, Font, FontSize, Align, TextColor, RightToLeft);
            module.Angle = Angle;
            module.VAlign = VAlign;
            module.Underline = Underline;
            module.PageOffset = PageOffset;
            module.PageTotalOffset = PageTotalOffset;
            module.relationshipId = relationshipId;
            return module;
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }
    }
    /// <summary>
    /// Page element for a Pdf417Barcode. Write runs the same value-setting and notification path as
    /// BarcodeElement2, and drawing registers the barcode's license level first.
    /// </summary>
    internal class BarcodeLinkElement : PageElementBase, IBarcodeRenderer
    {
        private short relationshipId;
        private BelleTor.LayoutEngine.LayoutElements.Pdf417Element layoutElement;
        private Pdf417Barcode barcode;

        internal BarcodeLinkElement(Pdf417Barcode barcode, BelleTor.LayoutEngine.LayoutElements.Pdf417Element link) : base(link.X, link.Y, link.Height)
        {
            Barcode = barcode;
            layoutElement = link;
            relationshipId = link.RelationshipId;
        }


        internal Pdf417Barcode Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
            }
        }

        internal override short RelationshipId
        {
            get { return relationshipId; }
        }

        void IBarcodeRenderer.Write(Char[] text, Boolean isSplit)
        {
            text = layoutElement.ApplyValueSetting(text);
            Barcode.Value = new string(text);
            layoutElement.RaiseValueSet(text, this);
        }

        protected override void DrawRotated(ContentWriter writer)
        {
            writer.RequireLicense(Barcode.RequiredLicenseLevel);
            Barcode.Draw(writer);
        }
    }

    /// <summary>
    /// Page element for a QR code. Write stores the adjusted text with automatic encoding and the
    /// version from the layout element's DlexQrCode, then reports it through NotifyValueSet.
    /// </summary>
    internal class QrCodeElement : PageElementBase, IBarcodeRenderer
    {
        private Int16 relationshipId;
        private QrCodeLayoutElement layoutElement;
        private QrCodeBarcode barcode;

        internal QrCodeElement(QrCodeBarcode barcode, QrCodeLayoutElement layoutElement) : base(layoutElement.X, layoutElement.Y, layoutElement.Height)
        {
            Barcode = barcode;
            this.layoutElement = layoutElement;
            relationshipId = layoutElement.RelationshipId;
        }

        internal QrCodeBarcode Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
            }
        }

        internal override Int16 RelationshipId
        {
            get { return relationshipId; }
        }

        void IBarcodeRenderer.Write(Char[] text, Boolean isSplit)
        {
            text = layoutElement.ApplyValueSetting(text);
            Barcode.SetData(new String(text), QrEncoding.Auto, layoutElement.DlexQrCode.Version);
            layoutElement.NotifyValueSet(text, this);
        }

        /// <summary>
        /// The license level is registered on the writer before the code is drawn, as in the other
        /// barcode elements.
        /// </summary>
        protected override void DrawRotated(ContentWriter writer)
        {
            writer.RequireLicense(Barcode.RequiredLicenseLevel);
            Barcode.Draw(writer);
        }
    }
}
