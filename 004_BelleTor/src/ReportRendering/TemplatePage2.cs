/*
 * Turns laid-out report records into PDF pages. ReportPage begins each page by resetting
 * page-scoped aggregates, drawing the header and footer through HeaderRenderer and FooterRenderer,
 * and arranging its records below the report header height. TemplatePage2 extends ReportPage to
 * place an imported template PDF page under the report output: its own content streams are wrapped
 * between two generated streams, and the resources and annotations of both are merged.
 * RelationPageElement is an image element whose height and split behaviour follow other elements
 * on the same record that share its relationship ids. When the document is tagged, these classes
 * build a structure tree of document, part and page, with header, detail and footer sections
 * ordered 1, 2 and 3.
 */
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using BelleTor.LayoutEngine;
using BelleTor.PageElements;
using Graphics.BelleTor;
using PdfMerging;
using Units;
using App.Pagination;
using Layout.PageBreaks;
using DataBinding;
using PdfPageNames = Graphics.BelleTor.PdfPage;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
namespace ReportRendering {
	/// <summary>
	/// An image element tied to other page elements through a RelationshipSet. Its height is
	/// recomputed from where the related elements end, and when it is split its relationships go
	/// with the continuation.
	/// </summary>
	internal class RelationPageElement : ImageElement {
		/// <summary>
		/// Shared by reference with every copy made by CreateSplit and Clone, so offsets recorded
		/// in its nodes are seen by all of them.
		/// </summary>
		private RelationshipSet relationshipSet;
		/// <summary>
		/// Holds the smallest short value until SetRelationshipId assigns an id; CreateSplit and
		/// Clone carry it over.
		/// </summary>
		private short relationshipId = -32768;
		
		internal RelationshipSet RelationshipList
		{
			get{
				return this.relationshipSet;
			}
			set{
				this.relationshipSet = value;
			}
		}
		
		internal RelationPageElement(float x, float y, float width, float height, Color2 borderColor, Color2 fillColor, float borderWidth, DashPattern borderStyle) : base(x, y, width, height, borderColor, fillColor, borderWidth, borderStyle) {
		}
		
		/// <summary>
		/// Used only by CreateSplit and Clone, which then copy the relationship fields that the
		/// base constructor does not set.
		/// </summary>
		private RelationPageElement(ImageElement source, Length2 top, Length2 height) : base(source, top, height) {
		}
		
		/// <summary>
		/// Only recalculates bounds for the draw context; no other drawing state is applied here.
		/// </summary>
		internal override void ApplyState(App.Tables.DrawContext context) {
			this.TransformBounds(context);
		}
		
		protected override void DrawRotated(ContentWriter writer) {
			base.DrawRotated(writer);
		}
		
		internal override void ApplyFormatting(App.Pagination.LayoutContext context) {
		}
		
		/// <summary>
		/// Walks the record's elements and the relationship nodes together, so it expects the nodes
		/// to follow the same order as the elements. A node moves on only when the current element
		/// matches it, and an element that matches no node is passed over. A matched node stores
		/// the record and, when needed, this element's overhang.
		/// </summary>
		internal override void WriteTagging(RecordBase record) {
			ElementRecord element = record.Head;
			RelationshipNode node = this.relationshipSet.First;
			while ((element != null)) {
				if (((node != null) 
							&& (element.PageElement.RelationshipId == node.RelationshipId))) {
					node.Record = element;
					// The offset is the distance this element reaches below the related one, e.g.
					// Bottom 150 against 120 gives 30. When the related element ends at or below
					// this one, the node's offset is left unchanged.
					if (Length2.GreaterThan(this.Bottom, element.PageElement.Bottom)) {
						node.Offset = Length2.Subtract(this.Bottom, element.PageElement.Bottom);
					}
					node = node.Next;
				}
				element = element.Next;
			}
		}
		
		/// <summary>
		/// With at least one relationship, the given bottom is kept; without any, the split
		/// decision is handed back as LayoutPartBuilder.SplitActionDefer.
		/// </summary>
		internal override Length2 AdjustHeight(Length2 bottom) {
			if (((this.relationshipSet != null) 
						&& (this.relationshipSet.First != null))) {
				return bottom;
			}
			else {
				return LayoutPartBuilder.SplitActionDefer;
			}
		}
		
		/// <summary>
		/// This element is cut to the given height in points. The continuation starts at the top
		/// with a near-zero height of 0.0001, so ApplyRelationHeights can later size it on the next
		/// page.
		/// </summary>
		internal override DocumentElement CreateSplit(Length2 height) {
			this.Height = ((float)(Length2.ToPoints(height)));
			RelationPageElement copy = new RelationPageElement(this, Length2.Zero, new Length2(0.0001f));
			copy.RelationshipList = this.RelationshipList;
			copy.relationshipId = this.relationshipId;
			return copy;
		}
		
		/// <summary>
		/// True if any relationship node matches the relationship id of any record in the chain;
		/// both loops stop as soon as one match is found.
		/// </summary>
		internal bool HasRelatedRecord(NodeChain chain) {
			RelationshipNode node = this.relationshipSet.First;
			bool found = false;
			RecordRelation relation;
			while (((node != null) 
						&& (found == false))) {
				relation = chain.Head;
				while (((relation != null) 
							&& (found == false))) {
					if ((relation.Record.PageElement.RelationshipId == node.RelationshipId)) {
						found = true;
					}
					relation = relation.Next;
				}
				node = node.Next;
			}
			return found;
		}
		
		/// <summary>
		/// Height is reset to zero and then raised to the lowest point reached by any related
		/// element plus its node offset, with 0.001 added. For example, bottoms of 100 and 80 with
		/// offsets of 12 and 5 give 112.001. The method returns false when no element matches, and
		/// Height then stays 0. relationshipSet must not be null.
		/// </summary>
		internal bool ApplyRelationHeights(RecordBase record) {
			RelationshipNode node = this.relationshipSet.First;
			bool found = false;
			ElementRecord element;
			this.Height = 0;
			while ((node != null)) {
				element = record.Head;
				while ((element != null)) {
					if ((element.PageElement.RelationshipId == node.RelationshipId)) {
						found = true;
						if ((this.Height < ((float)(Length2.ToPoints(Length2.Add(element.PageElement.Bottom, node.Offset))) + 0.001f))) {
							this.Height = ((float)(Length2.ToPoints(Length2.Add(element.PageElement.Bottom, node.Offset))) + 0.001f);
						}
					}
					element = element.Next;
				}
				node = node.Next;
			}
			return found;
		}
		
		internal void SetRelationshipId(short id) {
			this.relationshipId = id;
		}
		
		/// <summary>
		/// The copy keeps the same position and height and shares the same relationship set rather
		/// than a copy of it.
		/// </summary>
		internal override DocumentElement Clone() {
			RelationPageElement copy = new RelationPageElement(this, this.TPointY, this.TPointHeight);
			copy.relationshipId = this.relationshipId;
			copy.relationshipSet = this.relationshipSet;
			return copy;
		}
		
		internal override bool HasRelation {
			get {
				if (((this.relationshipSet != null) 
							&& (this.relationshipSet.First != null))) {
					return true;
				}
				else {
					return false;
				}
			}
		}
		
		internal override short RelationshipId {
			get {
				return this.relationshipId;
			}
		}
	}
	
	/// <summary>
	/// Draws a page footer from its default elements or from a conditional branch that is chosen
	/// for each page. In tagged output the footer is wrapped in a section element ordered 3.
	/// </summary>
	internal class FooterRenderer {
		private ElementCollection defaultElements;
		private ConditionalBranchSet conditionalFooters;
		
		/// <summary>
		/// The default elements are rendered once, here, and handed to the conditional set as well,
		/// so each page draw reuses them.
		/// </summary>
		internal FooterRenderer(LayoutContext context, BelleTor.LayoutEngine.PageFooter footer) {
			this.defaultElements = new ElementCollection();
			if ((footer.DefaultElements != null)) {
				footer.DefaultElements.Render(this.defaultElements, context);
			}
			if ((footer.ConditionalFooters != null)) {
				this.conditionalFooters = new ConditionalBranchSet(context, this.defaultElements, footer.ConditionalFooters);
			}
		}
		
		/// <summary>
		/// A tagged document takes the structure-tagging path. Otherwise the branch selected for
		/// this page is drawn, and the default elements are used when no branch applies or none
		/// exist.
		/// </summary>
		internal void Render(PageTemplateContainer page, ContentWriter writer) {
			if ((writer.Document.Tag != null)) {
				this.footerDetailTag(page, writer);
			}
			else {
				if (((this.conditionalFooters != null) 
							&& (this.conditionalFooters.Count > 0))) {
					int branchIndex =  - 1;
					// SelectBranch also fills branchIndex, which the tagged path uses to look up
					// the matching conditional footer's id.
					ConditionalBranch branch = this.conditionalFooters.SelectBranch(page, writer, ref branchIndex);
					if ((branch == null)) {
						this.defaultElements.DrawElements(writer);
					}
					else {
						branch.Draw(writer);
					}
				}
				else {
					this.defaultElements.DrawElements(writer);
				}
			}
		}
		
		/// <summary>
		/// page is cast to ReportPage to reach the report's footer ids, so it must be one. Every
		/// branch pushes exactly one container through generateContainer, and the last line pops
		/// it, which leaves writer.ContainerTag as it was on entry.
		/// </summary>
		private void footerDetailTag(PageTemplateContainer page, ContentWriter writer) {
			if (((this.conditionalFooters != null) 
						&& (this.conditionalFooters.Count > 0))) {
				int branchIndex =  - 1;
				ConditionalBranch branch = this.conditionalFooters.SelectBranch(page, writer, ref branchIndex);
				if ((branch == null)) {
					StructureTagType defaultTag = new StructureTagElement(((ReportPage)page).ReportPartWriter.Report.Footer.Id, StructureTagType.Section);
					this.generateContainer(writer, defaultTag);
					this.defaultElements.DrawElements(writer);
				}
				else {
					// branchIndex indexes the report's ConditionalFooters in the same order
					// SelectBranch used.
					StructureTagType branchTag = new StructureTagElement(((ReportPage)page).ReportPartWriter.Report.Footer.ConditionalFooters[branchIndex].Id, StructureTagType.Section);
					this.generateContainer(writer, branchTag);
					branch.Draw(writer);
				}
			}
			else {
				StructureTagType footerTag = new StructureTagElement(((ReportPage)page).ReportPartWriter.Report.Footer.Id, StructureTagType.Section);
				this.generateContainer(writer, footerTag);
				this.defaultElements.DrawElements(writer);
			}
			writer.ContainerTag = writer.ContainerTag.Parent;
		}
		
		/// <summary>
		/// Makes the new section a child of the current container and then the current container
		/// itself, so anything drawn next is tagged under it.
		/// </summary>
		private void generateContainer(ContentWriter writer, StructureTagType tagType) {
			StructureElement container = new StructureElement(tagType);
			container.Order = 3;
			container.Parent = writer.ContainerTag;
			writer.ContainerTag = container;
		}
	}
	
	/// <summary>
	/// Mirrors FooterRenderer for the page header; in tagged output the header section gets order
	/// 1, ahead of the detail at 2 and the footer at 3.
	/// </summary>
	internal class HeaderRenderer {
		private ElementCollection defaultElements;
		private ConditionalBranchSet conditionalHeaders;
		
		internal HeaderRenderer(LayoutContext context, BelleTor.LayoutEngine.PageHeader header) {
			this.defaultElements = new ElementCollection();
			if ((header.DefaultElements != null)) {
				header.DefaultElements.Render(this.defaultElements, context);
			}
			if ((header.ConditionalHeaders != null)) {
				this.conditionalHeaders = new ConditionalBranchSet(context, this.defaultElements, header.ConditionalHeaders);
			}
		}
		
		internal void Render(PageTemplateContainer page, ContentWriter writer) {
			if ((writer.Document.Tag != null)) {
				this.headerDetailTag(page, writer);
			}
			else {
				if (((this.conditionalHeaders != null) 
							&& (this.conditionalHeaders.Count > 0))) {
					int branchIndex =  - 1;
					ConditionalBranch branch = this.conditionalHeaders.SelectBranch(page, writer, ref branchIndex);
					if ((branch == null)) {
						this.defaultElements.DrawElements(writer);
					}
					else {
						branch.Draw(writer);
					}
				}
				else {
					this.defaultElements.DrawElements(writer);
				}
			}
		}
		
		/// <summary>
		/// Same push and pop as the footer path: one container per branch, restored to its parent
		/// at the end.
		/// </summary>
		private void headerDetailTag(PageTemplateContainer page, ContentWriter writer) {
			if (((this.conditionalHeaders != null) 
						&& (this.conditionalHeaders.Count > 0))) {
				int branchIndex =  - 1;
				ConditionalBranch branch = this.conditionalHeaders.SelectBranch(page, writer, ref branchIndex);
				if ((branch == null)) {
					StructureTagType defaultTag = new StructureTagElement(((ReportPage)page).ReportPartWriter.Report.Header.Id, StructureTagType.Section);
					this.generateContainer(writer, defaultTag);
					this.defaultElements.DrawElements(writer);
				}
				else {
					StructureTagType branchTag = new StructureTagElement(((ReportPage)page).ReportPartWriter.Report.Header.ConditionalHeaders[branchIndex].Id, StructureTagType.Section);
					this.generateContainer(writer, branchTag);
					branch.Draw(writer);
				}
			}
			else {
				StructureTagType headerTag = new StructureTagElement(((ReportPage)page).ReportPartWriter.Report.Header.Id, StructureTagType.Section);
				this.generateContainer(writer, headerTag);
				this.defaultElements.DrawElements(writer);
			}
			writer.ContainerTag = writer.ContainerTag.Parent;
		}
		
		private void generateContainer(ContentWriter writer, StructureTagType tagType) {
			StructureElement container = new StructureElement(tagType);
			container.Order = 1;
			container.Parent = writer.ContainerTag;
			writer.ContainerTag = container;
		}
	}
	
	/// <summary>
	/// A report page drawn on top of a template PDF page, which is either the template's default
	/// page or the report's own PdfPage. Without a template page it writes like a plain ReportPage.
	/// </summary>
	internal class TemplatePage2 : ReportPage {
		private ConditionalPdfPage templatePage;
		private StructureElement pageStructElement;
		private PdfObjectBase[] importedAnnotations;
		
		/// <summary>
		/// Rotate is taken from the template page so the report page's rotation matches it.
		/// </summary>
		internal TemplatePage2(RecordList records, ReportPart part) : base(records, part) {
			if (((part.Report.Template2 != null) 
						&& (part.Report.Template2.DefaultPdfPage != null))) {
				this.templatePage = part.Report.Template2.DefaultPdfPage;
			}
			else {
				this.templatePage = part.Report.PdfPage;
			}
			if ((this.templatePage != null)) {
				this.Rotate = this.templatePage.GetRotation();
				if (((this.templatePage.Annotations != null) 
							&& part.Report.PreserveTemplateLinks)) {
					// Template annotations are collected once per report and cached on it, so
					// every later page reuses the same objects instead of collecting them again.
					if ((part.Report.TemplateImportedAnnotations == null)) {
						this.importedAnnotations = this.templatePage.Annotations.CollectAnnotations(part.Report.PreserveTemplateLinks, this.templatePage.PageIndex);
						part.Report.TemplateImportedAnnotations = this.importedAnnotations;
					}
					else {
						this.importedAnnotations = part.Report.TemplateImportedAnnotations;
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the page's dictionary entries for Contents, resources, Annots and StructParents.
		/// Content is split over two generated streams: the primary one saves state and positions
		/// the template, the template's own streams follow in the Contents array, and the secondary
		/// one restores state and draws the report.
		/// </summary>
		internal override void WritePage(PdfWriter writer, int pageNumber, int pageCount) {
			if (((this.Template != null) 
						&& this.Template.Template.IsConditionalPartHasPdfPage)) {
				// A conditional template may replace the template page for this page number. When
				// none matches, the page already held is kept, and the base writer is used only if
				// there is none.
				ConditionalBranch branch = this.Template.ConditionalTemplates.SelectBranch(this, writer, pageNumber);
				if ((branch == null)) {
					if ((this.templatePage == null)) {
						base.WritePage(writer, pageNumber, pageCount);
						return;
					}
				}
				else {
					// The chosen branch's page replaces templatePage for the rest of this object's
					// life, and PdfPage returns it from then on. Its annotations are cached in a
					// separate report slot from the default template's.
					this.templatePage = branch.ConditionalPdfPage;
					if (((this.templatePage.Annotations != null) 
								&& this.ReportPartWriter.Report.PreserveTemplateLinks)) {
						if ((this.ReportPartWriter.Report.ConditionTemplateImportedAnnotations == null)) {
							this.importedAnnotations = this.templatePage.Annotations.CollectAnnotations(this.ReportPartWriter.Report.PreserveTemplateLinks, this.templatePage.PageIndex);
							this.ReportPartWriter.Report.ConditionTemplateImportedAnnotations = this.importedAnnotations;
						}
						else {
							this.importedAnnotations = this.ReportPartWriter.Report.ConditionTemplateImportedAnnotations;
						}
					}
				}
			}
			else {
				if ((this.templatePage == null)) {
					base.WritePage(writer, pageNumber, pageCount);
					return;
				}
			}
			// The page takes the next StructParents key, and the parent tree entry is registered
			// against this page's object number.
			if ((writer.Document.StructureTreeRoot != null)) {
				this.StructParent = writer.Document.StructParentCount;
				writer.Document.StructureTreeRoot.AddParentTreeEntry(this.StructParent, writer.GetObjectNumber());
			}
			StructureElement contentTag = null;
			// Tagged output builds the chain document, part tag, page content tag, an untyped
			// element, and the page figure. The page figure marks the template content, and its
			// bounding box is the page body.
			if ((writer.Document.Tag != null)) {
				if ((writer.ContainerTag == null)) {
					writer.ContainerTag = new StructureElement(new StructureTagElement(this.ReportPartWriter.DocumentLayout.Id, StructureTagType.Document));
				}
				contentTag = new StructureElement(new StructureTagElement("Page", StructureTagType.Figure));
				Attribute pageLayout = new Attribute(AttributeOwner.Layout);
				pageLayout.SetBoundingBox(this.Dimensions.Body.Left, this.Dimensions.Body.Bottom, this.Dimensions.Body.Right, this.Dimensions.Body.Top);
				contentTag.AttributeLists.Add(pageLayout);
				this.ReportPartWriter.Tag.Parent = writer.ContainerTag;
				contentTag.Parent = this.ReportPartWriter.Tag;
				StructureElement figureTag = new StructureElement();
				figureTag.Parent = contentTag;
				this.pageStructElement = new StructureElement(StructureTagType.Figure);
				Attribute figureLayout = new Attribute(AttributeOwner.Layout);
				figureLayout.SetBoundingBox(this.Dimensions.Body.Left, this.Dimensions.Body.Bottom, this.Dimensions.Body.Right, this.Dimensions.Body.Top);
				this.pageStructElement.AttributeLists.Add(figureLayout);
				this.pageStructElement.Parent = figureTag;
			}
			// Both writers share one ContentStream, which collects the resources they use;
			// renderPdfPageResource later merges it with the template's resources.
			ContentStream contentStream = new ContentStream();
			ContentWriter primaryWriter = new ContentWriter(this, contentStream, writer, writer.ContentBuffer, pageNumber, pageCount);
			if ((writer.Document.Tag != null)) {
				primaryWriter.BeginTaggedContent(this.pageStructElement.TagType);
				primaryWriter.McidPageElement++;
				primaryWriter.WriteMarkedContentId(primaryWriter.McidPageElement);
				primaryWriter.EndTaggedContentProperties();
			}
			// The saved graphics state and the transform from renderPdfPage stay open at the end
			// of the primary stream, so the template streams written after it in Contents are
			// drawn under that transform.
			this.Dimensions.WriteSaveRotation(primaryWriter);
			this.renderPdfPage(primaryWriter);
			// The secondary stream starts by restoring the state saved in the primary stream, so
			// report content is drawn in untransformed page space.
			ContentWriter secondaryWriter = new ContentWriter(this, contentStream, writer, writer.SecondaryContentBuffer, pageNumber, pageCount);
			secondaryWriter.Write_Q(false);
			if ((writer.Document.Tag != null)) {
				secondaryWriter.EndTaggedContent();
				writer.Document.StructureTreeRoot.AddElement(this.pageStructElement);
				secondaryWriter.McidPageElement = primaryWriter.McidPageElement;
				// The marked-content id opened in the primary stream is bound to the page figure
				// and recorded in the parent tree under this page's StructParent.
				this.pageStructElement.KEntryList.Add(new McidReference(primaryWriter.McidPageElement, this.StructParent, 0, writer.DrawOrder));
				writer.Document.StructureTreeRoot.BindMarkedContent(this.StructParent, primaryWriter.McidPageElement, this.pageStructElement);
				// Report content drawn by BeginPage is tagged under the page content tag rather
				// than the figure.
				secondaryWriter.ContainerTag = contentTag;
			}
			this.BeginPage(secondaryWriter);
			this.FinishPage(secondaryWriter);
			// Both writers report the license level they need to the document before either stream
			// is finished.
			writer.Document.RequireLicense(secondaryWriter.RequiredLicenseLevel);
			writer.Document.RequireLicense(primaryWriter.RequiredLicenseLevel);
			// With a restriction, the secondary stream gets a watermark: a license watermark when
			// the required level equals 4, otherwise an evaluation watermark with the primary
			// stream finished in evaluation mode.
			if (writer.Document.HasLicenseRestriction()) {
				if ((writer.Document.RequiredLicenseLevel == 4)) {
					primaryWriter.Finish();
					secondaryWriter.AddLicenseWatermark();
					secondaryWriter.Finish();
				}
				else {
					primaryWriter.FinishEvaluation();
					secondaryWriter.AddEvaluationWatermark();
					secondaryWriter.Finish();
				}
			}
			else {
				primaryWriter.Finish();
				secondaryWriter.Finish();
			}
			// The order primary, template contents, secondary is what places the template between
			// the save and the restore; an array is written item by item and a single stream is
			// written directly.
			writer.WriteName(PdfPageNames.ContentsKey);
			writer.WriteArrayOpen();
			writer.WriteReferenceUnique(primaryWriter);
			if ((this.templatePage.Contents != null)) {
				if ((this.templatePage.Contents.PdfObjectType == PdfObjectKind.Array)) {
					((PdfArray)(this.templatePage.Contents)).WriteItems(writer);
				}
				else {
					if ((this.templatePage.Contents.PdfObjectType == PdfObjectKind.Stream)) {
						this.templatePage.Contents.WriteTo(writer);
					}
				}
			}
			writer.WriteReferenceUnique(secondaryWriter);
			writer.WriteArrayClose();
			// contentStream is never null here, so the report's resources are either written alone
			// or merged into the template's resources.
			this.renderPdfPageResource(writer, contentStream);
			// Annots is written only when there is at least one entry to list. Null slots in the
			// imported array are skipped, so that array can still produce an empty Annots list.
			if (((primaryWriter.Annotations.Count > 0) 
						|| ((secondaryWriter.Annotations.Count > 0) 
						|| (this.importedAnnotations != null)))) {
				writer.WriteName(PdfPageNames.AnnotsKey);
				writer.WriteArrayOpen();
				if ((primaryWriter.Annotations.Count > 0)) {
					primaryWriter.Annotations.WriteReferences(writer);
				}
				if ((secondaryWriter.Annotations.Count > 0)) {
					secondaryWriter.Annotations.WriteReferences(writer);
				}
				if ((this.importedAnnotations != null)) {
					for (int index = 0; (index < this.importedAnnotations.Length); index++) {
						if ((this.importedAnnotations[index] != null)) {
							writer.WriteReference(this.importedAnnotations[index]);
						}
					}
				}
				writer.WriteArrayClose();
			}
			// The StructParent key is consumed by advancing the document's counter past it, so the
			// next page gets a new one.
			if (((secondaryWriter.IsStructParentsRequired == true) 
						|| (writer.Document.Tag != null))) {
				writer.Document.StructParentCount = (this.StructParent + 1);
				writer.WriteName(PdfPageNames.StructParentsKey);
				writer.WriteNumber(this.StructParent);
			}
		}
		
		/// <summary>
		/// Writes a translation and then a rotation or flip matrix that centres the template page
		/// on this page. Width and height are swapped for quarter turns, and the template's edge
		/// offsets are cancelled. Rotations other than the listed multiples of 90 degrees write no
		/// transform.
		/// </summary>
		private void renderPdfPage(ContentWriter writer) {
			float edgeLeft = this.templatePage.GetDimensions().Edge.Left;
			float edgeTop = this.templatePage.GetDimensions().Edge.Top;
			float offsetX = 0;
			float offsetY = 0;
			switch (this.Rotate) {
				// No rotation: centre the difference in size. For example, a 612-point-wide page
				// over a 595-point template with zero edges gives offsetX of (612 - 595) / 2 =
				// 8.5.
				case 0:
					offsetX = (((this.Dimensions.Width - this.templatePage.GetDimensions().Width) 
								/ 2) 
								+ this.Dimensions.Edge.Left - edgeLeft);
					offsetY = (((this.Dimensions.Edge.Height - this.templatePage.GetDimensions().Height) 
								/ 2) 
								+ this.Dimensions.Edge.Top - edgeTop);
					writer.Write_cm(offsetX, offsetY);
					writer.Write_cm(1, 0, 0, 1);
					break;
				// A quarter turn by the matrix (0, 1, -1, 0) maps the template's height onto the x
				// axis, so the origin is moved to the right by half the sum of the page width and
				// the template height.
				case 270:
				case  - 90:
					offsetX = (((this.Dimensions.Width + this.templatePage.GetDimensions().Height) 
								/ 2) 
								+ this.Dimensions.Edge.Left + edgeTop);
					offsetY = (((this.Dimensions.Edge.Height - this.templatePage.GetDimensions().Width) 
								/ 2) 
								+ this.Dimensions.Edge.Top - edgeLeft);
					writer.Write_cm(offsetX, offsetY);
					writer.Write_cm(0, 1,  - 1, 0);
					break;
				// Flipping both axes with (-1, 0, 0, -1) puts the template's origin at the far
				// corner, so both offsets use the sums of the sizes rather than their differences.
				case 180:
				case  - 180:
					offsetX = (((this.Dimensions.Width + this.templatePage.GetDimensions().Width) 
								/ 2) 
								+ this.Dimensions.Edge.Left + edgeLeft);
					offsetY = (((this.Dimensions.Edge.Height + this.templatePage.GetDimensions().Height) 
								/ 2) 
								+ this.Dimensions.Edge.Top + edgeTop);
					writer.Write_cm(offsetX, offsetY);
					writer.Write_cm(-1, 0, 0,  - 1);
					break;
				// The opposite quarter turn, (0, -1, 1, 0), moves the origin up by half the page
				// height plus the template width instead.
				case 90:
				case  - 270:
					offsetX = (((this.Dimensions.Width - this.templatePage.GetDimensions().Height) 
								/ 2) 
								+ this.Dimensions.Edge.Left - edgeTop);
					offsetY = (((this.Dimensions.Edge.Height + this.templatePage.GetDimensions().Width) 
								/ 2) 
								+ this.Dimensions.Edge.Top + edgeLeft);
					writer.Write_cm(offsetX, offsetY);
					writer.Write_cm(0,  - 1, 1, 0);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Resources come from the template alone when there is no content stream, from the report
		/// alone when the template has none, and otherwise are written as one merged dictionary.
		/// </summary>
		private void renderPdfPageResource(PdfWriter writer, ContentStream contentStream) {
			if ((contentStream == null)) {
				if ((this.templatePage.Resources != null)) {
					this.templatePage.Resources.WriteResources(writer);
				}
			}
			else {
				if ((this.templatePage.Resources == null)) {
					contentStream.Draw(writer);
				}
				else {
					this.templatePage.Resources.WriteResources(writer, contentStream);
				}
			}
		}
		
		/// <summary>
		/// The starting number for generated resource names is raised to the template's
		/// MinumumNameNumber before any report content is drawn, because both sets of resources end
		/// up in one dictionary.
		/// </summary>
		internal override void BeginPage(ContentWriter writer) {
			if (((this.templatePage != null) 
						&& (this.templatePage.Resources != null))) {
				writer.Resources.SetMinimumNameNumber(this.templatePage.Resources.MinumumNameNumber);
			}
			base.BeginPage(writer);
		}
		
		/// <summary>
		/// Returns the template page currently in use, which WritePage may have replaced with a
		/// conditional branch's page.
		/// </summary>
		internal override ConditionalPdfPage PdfPage {
			get {
				return this.templatePage;
			}
		}
		
		internal override StructureElement PdfPageStrElement {
			get {
				return this.pageStructElement;
			}
		}
	}
	
	/// <summary>
	/// A page made of the records it was given. It draws the part's header, footer and records,
	/// resets page-scoped aggregates, and can compute those aggregates for its records.
	/// </summary>
	internal class ReportPage : PageTemplateContainer {
		private ReportPart reportPart;
		private RecordList recordList;
		
		/// <summary>
		/// Page dimensions come from the report, and the records and part are kept for BeginPage
		/// and DrawAggregates.
		/// </summary>
		internal ReportPage(RecordList records, ReportPart part) : base(part.Report.PageDimensions) {
			this.recordList = records;
			this.reportPart = part;
		}
		
		internal RecordList RecordList {
			get {
				return this.recordList;
			}
			set {
				this.recordList = value;
			}
		}
		
		/// <summary>
		/// Page aggregates are reset and their elements written before the header and footer are
		/// drawn, so those parts can show values for this page. Records are then arranged starting
		/// below the report header's height in points.
		/// </summary>
		internal override void BeginPage(ContentWriter writer) {
			if ((writer.Document.Tag != null)) {
				this.setPageContentTag(writer);
			}
			else {
				PageScope pageScope = this.reportPart.Report.PageAggregateFunctions;
				if (((pageScope != null) 
							&& (pageScope.HasAggregateFunctions() == true))) {
					pageScope.AggregateFunctions.ResetForPage(this.reportPart);
					pageScope.AggregatePageElements.Write(this.reportPart, true);
				}
				base.BeginPage(writer);
				if ((this.reportPart.Header != null)) {
					this.reportPart.Header.Render(this, writer);
				}
				if ((this.reportPart.Footer != null)) {
					// The footer is drawn with the dimensions shifted by the part's BottomY, and
					// the shift is undone right after so it does not affect the records.
					writer.SetDimensionsShift(0, this.reportPart.BottomY, 0, 0);
					this.reportPart.Footer.Render(this, writer);
					writer.ResetDimensions();
				}
				this.recordList.Arrange(writer, Length2.ToPoints(this.reportPart.Report.Header.Height));
			}
		}
		
		/// <summary>
		/// Tagged form of BeginPage. When called from TemplatePage2.WritePage the writer already
		/// carries that page's content tag, so a Page figure is created here only when none exists.
		/// The page tag is linked under the part tag, which is linked under the document container.
		/// </summary>
		private void setPageContentTag(ContentWriter writer) {
			if ((writer.DocumentWriter.ContainerTag == null)) {
				writer.DocumentWriter.ContainerTag = new StructureElement(new StructureTagElement(this.reportPart.DocumentLayout.Id, StructureTagType.Document));
			}
			if ((writer.ContainerTag == null)) {
				writer.ContainerTag = new StructureElement(new StructureTagElement("Page", StructureTagType.Figure));
				Attribute pageLayout = new Attribute(AttributeOwner.Layout);
				pageLayout.SetBoundingBox(writer.Page.Dimensions.Body.Left, writer.Page.Dimensions.Body.Top, writer.Page.Dimensions.Body.Right, writer.Page.Dimensions.Body.Bottom);
				writer.ContainerTag.AttributeLists.Add(pageLayout);
			}
			this.reportPart.Tag.Parent = writer.DocumentWriter.ContainerTag;
			writer.ContainerTag.Parent = this.reportPart.Tag;
			PageScope pageScope = this.reportPart.Report.PageAggregateFunctions;
			if (((pageScope != null) 
						&& (pageScope.HasAggregateFunctions() == true))) {
				pageScope.AggregateFunctions.ResetForPage(this.reportPart);
				pageScope.AggregatePageElements.Write(this.reportPart, true);
			}
			// The page tag is remembered because the header and footer renderers push and pop
			// their own sections, and the detail section must also hang from this tag.
			StructureElement pageTag = writer.ContainerTag;
			base.BeginPage(writer);
			if ((this.reportPart.Header != null)) {
				this.reportPart.Header.Render(this, writer);
			}
			if ((this.reportPart.Footer != null)) {
				writer.SetDimensionsShift(0, this.reportPart.BottomY, 0, 0);
				this.reportPart.Footer.Render(this, writer);
				writer.ResetDimensions();
			}
			// Records and page elements are drawn inside the detail section ordered 2, between the
			// header's 1 and the footer's 3. Afterwards the container goes back to the page tag.
			StructureElement detailTag = new StructureElement(new StructureTagElement(this.reportPart.Report.Detail.Id, StructureTagType.Section));
			detailTag.Parent = pageTag;
			detailTag.Order = 2;
			writer.ContainerTag = detailTag;
			this.recordList.Arrange(writer, Length2.ToPoints(this.reportPart.Report.Header.Height));
			this.Elements.Draw(writer);
			writer.ContainerTag = pageTag;
		}
		
		/// <summary>
		/// Expects the report to have a page scope, because pageScope is used without a null check.
		/// Without page functions only sub reports are visited; with them each record is
		/// accumulated, and then every function's value is finished for this page.
		/// </summary>
		internal void DrawAggregates(LayoutContext context) {
			PageScope pageScope = this.reportPart.Report.PageAggregateFunctions;
			RecordBase record = this.recordList.Head_S;
			bool hasSubReports = this.reportPart.Report.Detail.Elements.HasSubReportWithAggFunctions;
			if ((pageScope.AggregateFunctions.Count == 0)) {
				while ((record != null)) {
					for (ElementRecord element = record.Head; (element != null); element = element.Next) {
						// Elements whose type equals 239 are cast to SubReportElement and get the
						// page's aggregates applied.
						if (((hasSubReports == true) 
									&& (element.PageElement.PageElementType == 239))) {
							((SubReportElement)(element.PageElement)).ApplyPageAggregates(context, this);
						}
					}
					record = record.Next;
				}
			}
			else {
				while ((record != null)) {
					// Split records and records that may contain sub reports are accumulated
					// element by element through the relationship map. Any other record feeds all
					// page functions at once by its index.
					if (((record.SplitedRecord == true) 
								|| (hasSubReports == true))) {
						for (ElementRecord element = record.Head; (element != null); element = element.Next) {
							// An element's relationship id selects its aggregate function, and
							// elements with no mapped function are skipped.
							AggregateFunction2 function = ((AggregateFunction2)(pageScope.RelationShips[element.PageElement.RelationshipId]));
							if ((function != null)) {
								function.Accumulate(context, record.IndexNumber);
							}
							if (((hasSubReports == true) 
										&& (element.PageElement.PageElementType == 239))) {
								((SubReportElement)(element.PageElement)).ApplyPageAggregates(context, this);
							}
						}
						record = record.Next;
					}
					else {
						pageScope.AggregateFunctions.Accumulate(context, record.IndexNumber);
						record = record.Next;
					}
				}
				// OnFinishPage runs only after every record has been accumulated, so each function
				// sees the complete page.
				for (AggregateFunction2.AggregateFunctionNode node = pageScope.AggregateFunctions.First; (node != null); node = node.Next) {
					context.AggregateFunctionValues[node.Function].OnFinishPage(this);
				}
			}
		}
		
		internal ReportPart ReportPartWriter {
			get {
				return this.reportPart;
			}
		}
	}
}
