using System;
using App.Pagination;
using DataBinding;
using Graphics.BelleTor;
using ReportRendering;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Shared registration of the simple layout elements: the element is found by its id, and
	/// a detail element's id is recorded with its report.
	/// </summary>
	internal abstract class SimpleLayoutElement : ReportElement
	{
		private short relationshipId = Int16.MinValue;

		internal SimpleLayoutElement(ILayoutItem scope, string id)
		{
			scope.LayoutPart.DocumentLayout.RegisterElement(id, this);
			if (!scope.AllowPageAggregateFunctions)
			{
				FixedLayout.AddDetailElementId(scope, id);
			}
		}

		internal override short RelationshipId
		{
			get { return this.relationshipId; }
			set { this.relationshipId = value; }
		}
	}

	/// <summary>
	/// A label of a report: fixed text in the label's font and color.
	/// </summary>
	internal class LabelLayoutElement : SimpleLayoutElement
	{
		private Native.Constants.LabelElement label;

		internal LabelLayoutElement(ILayoutItem scope, Native.Constants.LabelElement label) : base(scope, label.Id)
		{
			this.label = label;
		}

		/// <summary>
		/// Raised with the text of the label each time it is laid out.
		/// </summary>
		public event ElementOpenHandler TextLaidOut;

		/// <summary>
		/// The text as the label shows it: line breaks of any kind become "\n".
		/// </summary>
		internal char[] PrepareText(char[] text)
		{
			return ReportText.NormalizeLineBreaks(text);
		}

		internal void OnTextLaidOut(char[] text, Layout.TextArea area)
		{
			if (this.TextLaidOut != null)
			{
				this.TextLaidOut(this, new TextAreaEventArgs(new string(text), area));
			}
		}

		internal override Length2 TopY
		{
			get { return this.label.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.label.Y + this.label.Height; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			FixedText text = new FixedText(this.label.Text, (float)Length2.Convert(this.label.X), (float)Length2.Convert(this.label.Y),
				(float)Length2.Convert(this.label.Width), (float)Length2.Convert(this.label.Height),
				this.label.Font.GetFont(context), this.label.FontSize, this.label.Align, this.label.TextColor.GetColor(context));
			text.VAlign = this.label.VAlign;
			text.Underline = this.label.Underline;
			text.RightToLeft = this.label.RightToLeft;
			text.Angle = this.label.Angle;
			outputDevice.AddElement(text);
		}
	}

	/// <summary>
	/// Text preparation shared by labels and record fields.
	/// </summary>
	internal static class ReportText
	{
		/// <summary>
		/// "\r\n" and a lone "\r" become "\n".
		/// </summary>
		internal static char[] NormalizeLineBreaks(char[] text)
		{
			return new string(text).Replace("\r\n", "\n").Replace('\r', '\n').ToCharArray();
		}
	}

	/// <summary>
	/// A line of a report.
	/// </summary>
	internal class LineLayoutElement : SimpleLayoutElement
	{
		private Native.Constants.LineElement line;

		internal LineLayoutElement(ILayoutItem scope, Native.Constants.LineElement line) : base(scope, line.Id)
		{
			this.line = line;
		}

		internal override Length2 TopY
		{
			get { return Length2.LessThan(this.line.Y1, this.line.Y2) ? this.line.Y1 : this.line.Y2; }
		}

		internal override Length2 BottomY
		{
			get { return Length2.LessThan(this.line.Y1, this.line.Y2) ? this.line.Y2 : this.line.Y1; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			ReportRendering.LineElement element = new ReportRendering.LineElement(
				(float)Length2.Convert(this.line.X1), (float)Length2.Convert(this.line.Y1),
				(float)Length2.Convert(this.line.X2), (float)Length2.Convert(this.line.Y2),
				(float)Length2.Convert(this.line.Width), this.line.Color.GetColor(context), this.line.Style);
			element.Cap = this.line.Cap;
			outputDevice.AddElement(element);
		}
	}

	/// <summary>
	/// A rectangle of a report, with border and fill; with ShowAlternateRow it is drawn on the
	/// odd or even records only.
	/// </summary>
	internal class Rectangle : SimpleLayoutElement
	{
		private Native.Constants.RectangleElement rectangle;

		internal Rectangle(ILayoutItem scope, Native.Constants.RectangleElement rectangle) : base(scope, rectangle.Id)
		{
			this.rectangle = rectangle;
		}

		internal override Length2 TopY
		{
			get { return this.rectangle.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.rectangle.Y + this.rectangle.Height; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			AlternateRowKind rows = this.rectangle.ShowAlternateRow;
			if (rows != AlternateRowKind.All && rows != context.AlternateRow)
			{
				return;
			}
			RelationPageElement element = new RelationPageElement(
				(float)Length2.Convert(this.rectangle.X), (float)Length2.Convert(this.rectangle.Y),
				(float)Length2.Convert(this.rectangle.Width), (float)Length2.Convert(this.rectangle.Height),
				this.rectangle.BorderColor == null ? null : this.rectangle.BorderColor.GetColor(context),
				this.rectangle.FillColor == null ? null : this.rectangle.FillColor.GetColor(context),
				this.rectangle.BorderWidth, this.rectangle.BorderStyle);
			element.CornerRadius = this.rectangle.CornerRadius;
			element.Angle = this.rectangle.Angle;
			outputDevice.AddElement(element);
		}
	}

	/// <summary>
	/// A recordBox of a report: the value of one field (DataName), formatted with DataFormat,
	/// shown as a label.
	/// </summary>
	internal class TextBox : SimpleLayoutElement
	{
		private Native.Constants.RecordBoxElement box;

		internal TextBox(ILayoutItem scope, Native.Constants.RecordBoxElement box) : base(scope, box.Id)
		{
			this.box = box;
		}

		internal override Length2 TopY
		{
			get { return this.box.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.box.Y + this.box.Height; }
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			string text = string.Empty;
			if (this.box.DataName != null && !this.box.DataName.Variable.IsNull(context))
			{
				object value = this.box.DataName.Variable.GetObject(context);
				IFormattable formattable = value as IFormattable;
				text = formattable != null && this.box.DataFormat != null
					? formattable.ToString(this.box.DataFormat, context.DocumentLayout.FormatProvider)
					: Convert.ToString(value, context.DocumentLayout.FormatProvider);
			}
			FixedText element = new FixedText(text, (float)Length2.Convert(this.box.X), (float)Length2.Convert(this.box.Y),
				(float)Length2.Convert(this.box.Width), (float)Length2.Convert(this.box.Height),
				this.box.Font.GetFont(context), this.box.FontSize, this.box.Align, this.box.TextColor.GetColor(context));
			element.VAlign = this.box.VAlign;
			element.Underline = this.box.Underline;
			element.RightToLeft = this.box.RightToLeft;
			element.Angle = this.box.Angle;
			outputDevice.AddElement(element);
		}
	}
}
