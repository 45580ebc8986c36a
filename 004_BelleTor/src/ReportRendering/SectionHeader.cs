/*
 * Renders a group header's default elements into an expandable record sized to the header height.
 * When conditional headers exist, it also builds a branch set over them. At draw time a branch is
 * selected for the current subreport, and either that branch or the default record is drawn. In
 * tagged documents, drawing is wrapped in a section structure element that is pushed under the
 * writer's container and popped afterwards. ConditionalTextElement is a text block whose drawing
 * can be switched off by text written through IBarcodeRenderer.Write.
 */
using System;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.LayoutEngine;


namespace ReportRendering
{
	internal class HeaderSection
	{
		private ExpandableRecord _elements;
		private ConditionalBranchSet _conditionalElements;

		internal HeaderSection(LayoutContext metrics, GroupHeader sectionHeader)
		{
			this._elements = new ExpandableRecord(Units.Length2.FromSingle(sectionHeader.Height));
			if(sectionHeader.DefaultElements != null)
				sectionHeader.DefaultElements.Render(this._elements, metrics);

			if(sectionHeader.ConditionalHeaders != null)
				this._conditionalElements = new ConditionalBranchSet(metrics, this._elements, sectionHeader.ConditionalHeaders);
		}

		/// <summary>
		/// Each tagged path pushes exactly one section tag before drawing, and the final step pops
		/// it by restoring the parent. The tag's id comes from the header itself, or from the
		/// conditional header at the index SelectBranch returned.
		/// </summary>
		internal void LayoutRecord(SubReportElement reportView, ContentWriter writer)
		{
			if(this._conditionalElements != null && this._conditionalElements.Count > 0)
			{
				// SelectBranch reports the matched index through this ref; the index is only read
				// when a branch comes back.
				int conditionIndex = -1;
				ConditionalBranch elementSet = this._conditionalElements.SelectBranch(reportView, writer, ref conditionIndex);
				if(elementSet == null)
				{
					// No condition was satisfied, so draw the default elements
					if(writer.Document.Tag != null)
					{
						StructureTagType elementSetTagType = new StructureTagElement(reportView.SubReport.Header.Id, StructureTagType.Section);
						this.AddSectionContainerTag(writer, elementSetTagType);
					}
					this._elements.DrawElements(writer);
				}
				else
				{
					if(writer.Document.Tag != null)
					{
						StructureTagType elementSetTagType = new StructureTagElement(reportView.SubReport.Header.ConditionalHeaders[conditionIndex].Id, StructureTagType.Section);
						this.AddSectionContainerTag(writer, elementSetTagType);
					}
					elementSet.Draw(writer);
				}
			}
			else
			{
				// No conditional is defined, so draw the default elements
				if(writer.Document.Tag != null)
				{
					StructureTagType elementSetTagType2 = new StructureTagElement(reportView.SubReport.Header.Id, StructureTagType.Section);
					this.AddSectionContainerTag(writer, elementSetTagType2);
				}
				this._elements.DrawElements(writer);
			}

			if(writer.Document.Tag != null)
				writer.ContainerTag = writer.ContainerTag.Parent;
		}

		/// <summary>
		/// Pushes a section structure element: it becomes a child of the current container and then
		/// the container itself, so later tags nest inside it.
		/// </summary>
		private void AddSectionContainerTag(ContentWriter writer, StructureTagType tagType)
		{
			StructureElement sectionTag = new StructureElement(tagType);
			sectionTag.Parent = writer.ContainerTag;
			writer.ContainerTag = sectionTag;
		}
	}

	internal class ConditionalTextElement : BelleTor.PageElements.TextBlockElement, IBarcodeRenderer
	{
		private bool _isPageElementVisible;
		private short _relationshipId = short.MinValue;  // Note: this is a value type 'short', not Nullable<short>

		#region constructors

		internal ConditionalTextElement(string text, float x, float y, float width, float height, Graphics.BelleTor.PdfFont font, float fontSize, Graphics.BelleTor.TextAlignment align, Graphics.BelleTor.Color2 textColor, bool isVisible) : base(text, x, y, width, height, font, fontSize, align, textColor)
		{
			this._isPageElementVisible = isVisible;
		}

		internal ConditionalTextElement(char[] text, float x, float y, float width, float height, Graphics.BelleTor.PdfFont font, float fontSize, Graphics.BelleTor.TextAlignment align, Graphics.BelleTor.Color2 textColor, bool isVisible) : base(text, x, y, width, height, font, fontSize, align, textColor)
		{
			this._isPageElementVisible = isVisible;
		}

		#endregion constructors

		/// <summary>
		/// Whatever height is offered, this element asks to be split.
		/// </summary>
		internal override Units.Length2 AdjustHeight(Units.Length2 height)
		{
			return App.Pagination.LayoutPartBuilder.SplitActionSplit;
		}

		/// <summary>
		/// The copy keeps visibility, vertical alignment, underline, direction and the relationship
		/// id along with the text, geometry and font.
		/// </summary>
		internal override DocumentElement Clone()	
		{ 
			ConditionalTextElement page = new ConditionalTextElement (base.Text, base.X, base.Y , base.Width, base.Height, base.Font, base.FontSize, base.Align, base.TextColor, this._isPageElementVisible);
			page.VAlign = base.VAlign;
			page.Underline = base.Underline;
			page.RightToLeft = this.RightToLeft;
			page._relationshipId = this._relationshipId;
			return page;
		}

		/// <summary>
		/// The characters must spell a boolean that bool.Parse accepts, such as "true" or "False";
		/// anything else throws FormatException and leaves visibility unchanged.
		/// </summary>
		void IBarcodeRenderer.Write(char[] value, bool flag)	
		{
			this._isPageElementVisible = bool.Parse(new string(value));
		}

		/// <summary>
		/// A hidden element draws nothing at all, whether or not the document is tagged.
		/// </summary>
		protected override void DrawRotated(ContentWriter writer)
		{
			if(this._isPageElementVisible)
				base.DrawRotated (writer);
		}


		internal override short RelationshipId
		{
			get{ return this._relationshipId; }
		}

		/// <summary>
		/// Until this is called, the id stays short.MinValue.
		/// </summary>
		internal void SetRelationshipId (short relationshipId)
		{
			this._relationshipId = relationshipId;
		}

		internal bool IsVisible
		{
			set{ this._isPageElementVisible = value; }
		}
	}
}
