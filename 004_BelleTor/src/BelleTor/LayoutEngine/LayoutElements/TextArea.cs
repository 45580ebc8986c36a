using System;
using App.Pagination;
using DataBinding;
using Graphics.BelleTor;
using ReportRendering;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// A recordArea of a report: text with "#expression#" parts, laid out for each record as a
	/// SplittableText that may grow with its text (Expandable) and be divided over pages
	/// (Splittable). Text with aggregate functions is placed at once and written again when the
	/// totals it shows are known.
	/// </summary>
	internal class TextArea : ReportElement
	{
		private Native.Constants.RecordAreaElement definition;
		private ILayoutItem scope;
		private short relationshipId = Int16.MinValue;
		private PageElements.ShapeElement.TextStyleInfo style;

		internal TextArea(ILayoutItem scope, Native.Constants.RecordAreaElement definition)
		{
			this.scope = scope;
			this.definition = definition;
			if (definition.Text != null && definition.Text.HasAggregateFunctions)
			{
				scope.LayoutPart.AggregateFunctionLists.Add(definition.Text.AggregateFunctions);
				if (scope.AllowPageAggregateFunctions && scope is LayoutBody)
				{
					definition.Text.AggregateFunctions.SubReport = (LayoutBody)scope;
				}
			}
			scope.LayoutPart.DocumentLayout.RegisterElement(definition.Id, this);
			if (!scope.AllowPageAggregateFunctions)
			{
				FixedLayout.AddDetailElementId(scope, definition.Id);
			}
		}

		/// <summary>
		/// Raised with the text of the area each time it is laid out.
		/// </summary>
		public event ElementOpenHandler TextLaidOut;

		/// <summary>
		/// The text as the area shows it: with CleanParagraphBreaks, line breaks of any kind
		/// become "\n".
		/// </summary>
		internal char[] PrepareText(char[] text)
		{
			return this.definition.CleanParagraphBreaks ? ReportText.NormalizeLineBreaks(text) : text;
		}

		internal void OnTextLaidOut(char[] text, Layout.TextArea area)
		{
			if (this.TextLaidOut != null)
			{
				this.TextLaidOut(this, new TextAreaEventArgs(new string(text), area));
			}
		}

		internal float X
		{
			get { return (float)Length2.Convert(this.definition.X); }
		}

		internal float Y
		{
			get { return (float)Length2.Convert(this.definition.Y); }
		}

		internal float Width
		{
			get { return (float)Length2.Convert(this.definition.Width); }
		}

		internal float Height
		{
			get { return (float)Length2.Convert(this.definition.Height); }
		}

		internal float Angle
		{
			get { return this.definition.Angle; }
		}

		internal bool Splittable
		{
			get { return this.definition.Splittable; }
		}

		/// <summary>
		/// The text style of the record being laid out (font and color resolved for it).
		/// </summary>
		internal PageElements.ShapeElement.TextStyleInfo Style
		{
			get { return this.style; }
		}

		internal override short RelationshipId
		{
			get { return this.relationshipId; }
			set { this.relationshipId = value; }
		}

		internal override Length2 TopY
		{
			get { return this.definition.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.definition.Y + this.definition.Height; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			this.Place(outputDevice, context);
		}

		/// <summary>
		/// In a record, an expandable area also grows the record with its text.
		/// </summary>
		internal override void Arrange(ExpandableRecord outputDevice, LayoutContext context)
		{
			SplittableText text = this.Place(outputDevice, context);
			if (this.definition.Expandable)
			{
				outputDevice.Expanders.AddExpander(text);
			}
		}

		private SplittableText Place(ReportRendering.ElementCollection output, LayoutContext context)
		{
			this.style = new PageElements.ShapeElement.TextStyleInfo(
				this.definition.Font.GetFont(context), this.definition.FontSize,
				this.definition.TextColor.GetColor(context), this.definition.Align, this.definition.VAlign);
			this.style.Leading = this.definition.AutoLeading ? this.definition.FontSize * 1.2f : this.definition.Leading;
			this.style.ParagraphIndent = this.definition.ParagraphIndent;
			this.style.ParagraphSpacing = this.definition.ParagraphSpacing;
			this.style.Underline = this.definition.Underline;

			SegmentParser template = this.definition.Text;
			SplittableText text;
			if (template != null && template.HasAggregateFunctions)
			{
				text = new SplittableText(this, new char[0]);
				output.AddElement(text);
				DataValueCursor cursor = new DataValueCursor();
				for (int i = 0; i < template.Segments.Count; i++)
				{
					if (template.Segments[i].IsAggregateFunctionPresent)
					{
						((ColumnWrapper)template.Segments[i]).Variable.StoreValue(context, cursor, text);
					}
				}
				SegmentValues values = new SegmentValues(template.Segments.Count);
				template.Render(context, values);
				AggregatePageElement pending = new AggregatePageElement(text, cursor, template, values);
				if (template.AggregateFunctions.ContainsPageLevelScope)
				{
					if (template.AggregateFunctions.SubReport == null)
					{
						((FixedLayout)this.scope).PageAggregateFunctions.AggregatePageElements.Add(pending);
					}
					else
					{
						template.AggregateFunctions.SubReport.PageAggregateFunctions.AggregatePageElements.Add(pending);
					}
				}
				else if (this.scope is AggregatePageLayout)
				{
					((AggregatePageLayout)this.scope).AggregatePageElements.Add(pending);
				}
				else
				{
					((ReportPart)context).AggregatePageElements.Add(pending);
				}
				cursor.Rewind();
			}
			else
			{
				text = new SplittableText(this, template == null ? new char[0] : template.Render(context));
				output.AddElement(text);
			}
			return text;
		}
	}
}
