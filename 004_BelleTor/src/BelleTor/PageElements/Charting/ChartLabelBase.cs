/*
 * Carries the font, size, colour, angle, width, padding, wrapping, alignment and position shared
 * by chart labels, and draws a label's text at a point. ApplyDefaults should run before drawing,
 * because both draw methods measure text with the font and size. DrawLabel and DrawRotatedLabel
 * each lay the text into lines, normalize the angle and resolve an Auto position from it. Each
 * then rotates the writer at the anchor, shifts the text box by padding and text size, draws with
 * the alignment from GetTextAlign, and resets the writer. DrawLabel also weighs whether the label
 * is centred, horizontal or negative, while DrawRotatedLabel places the box along the rotated
 * direction using trigonometry.
 */
using Graphics.BelleTor;
using System;
using System.ComponentModel;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.Charting
{
	internal abstract class ChartLabelBase
	{
		private PdfFont font;

		private float fontSize;

		private Color2 color;

		private float angle;

		/// <summary>
		/// Zero means the label is as wide as its measured text; any other value is the width the
		/// text wraps to.
		/// </summary>
		private float width;

		private string prefix = "";

		private string suffix = "";

		private string separator = ",";

		private ChartLabelPosition position = ChartLabelPosition.Auto;

		/// <summary>
		/// Distance in points between the anchor point and the label.
		/// </summary>
		private float padding = 10f;

		private bool wrapText = true;

		private ChartTextAlign align = ChartTextAlign.Auto;

		public PdfFont Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public float FontSize
		{
			get
			{
				return fontSize;
			}
			set
			{
				fontSize = value;
			}
		}

		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public ChartTextAlign Align
		{
			get
			{
				return align;
			}
			set
			{
				align = value;
			}
		}

		public ChartLabelPosition Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public float Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
			}
		}

		public float Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		public bool WrapText
		{
			get
			{
				return wrapText;
			}
			set
			{
				wrapText = value;
			}
		}

		public Color2 Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		public string Suffix
		{
			get
			{
				return suffix;
			}
			set
			{
				suffix = value;
			}
		}

		public string Prefix
		{
			get
			{
				return prefix;
			}
			set
			{
				prefix = value;
			}
		}

		/// <summary>
		/// Alias of Separator that reads and writes the same field.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This property is obsolete. Use Separator property instead.")]
		public string Seperator
		{
			get
			{
				return separator;
			}
			set
			{
				separator = value;
			}
		}

		public string Separator
		{
			get
			{
				return separator;
			}
			set
			{
				separator = value;
			}
		}

		/// <summary>
		/// Fills only unset values: a null colour or font, or a size of zero or less.
		/// </summary>
		internal void ApplyDefaults(ChartElement chart)
		{
			if (color == null)
			{
				color = chart.TextColor;
			}
			if (font == null)
			{
				font = chart.Font;
			}
			if (fontSize <= 0f)
			{
				fontSize = chart.FontSize;
			}
		}

		internal void DrawLabel(ContentWriter writer, float x, float y, string text, bool isHorizontal, bool isCentered, bool isNegative, ChartTextBaseline baseline)
		{
			float textWidth = 0f;
			char[] chars = text.ToCharArray(0, text.Length);
			textWidth = ((!(width == 0f)) ? width : font.GetTextWidth(chars, fontSize));
			TextLayout2 textLines = font.GetTextLines(chars, textWidth, fontSize);
			// Without wrapping, the layout height is cut to one line, so placement uses a single
			// line's height.
			if (!wrapText)
			{
				textLines.Height = textLines.GetTextHeight(1);
			}
			float textHeight = textLines.GetTextHeight();
			float labelAngle = angle;
			ChartLabelPosition labelPosition = position;
			// Brings the angle into 0–360: −450 becomes −90 through the remainder and then 270,
			// and −360 becomes 0.
			if (labelAngle < -360f || labelAngle > 360f)
			{
				labelAngle %= 360f;
			}
			if (labelAngle < 0f)
			{
				labelAngle += 360f;
			}
			float labelY = y;
			float labelX = x;
			// Auto picks a side from the angle. Angles in (90, 270] are turned by 180°, so 120
			// becomes 300 and 200 becomes 20, which keeps the text from being upside down and puts
			// the label on the left.
			if (position == ChartLabelPosition.Auto)
			{
				if (isCentered)
				{
					labelPosition = ChartLabelPosition.Center;
				}
				else if (labelAngle == 0f)
				{
					labelPosition = ((!isHorizontal) ? ChartLabelPosition.Above : ChartLabelPosition.Right);
				}
				else if ((labelAngle > 0f && labelAngle <= 90f) || (labelAngle > 270f && labelAngle <= 360f))
				{
					labelPosition = ChartLabelPosition.Right;
				}
				else if (labelAngle > 90f && labelAngle <= 180f)
				{
					labelPosition = ChartLabelPosition.Left;
					labelAngle += 180f;
				}
				else if (labelAngle > 180f && labelAngle <= 270f)
				{
					labelPosition = ChartLabelPosition.Left;
					labelAngle -= 180f;
				}
			}
			// Each case moves the anchor by padding where needed and fixes the rotation there. It
			// then shifts the text box by half its width to centre it, by its full width to end it
			// at the anchor, or by half its height to centre it vertically.
			switch (labelPosition)
			{
			case ChartLabelPosition.Above:
				if (isHorizontal)
				{
					labelX += padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelX -= textWidth / 2f;
					labelY -= textHeight;
				}
				else
				{
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelX -= textWidth / 2f;
					// For a vertical Above label, a Middle baseline centres the text on the point.
					// Otherwise a negative value shifts it by padding one way, and a positive
					// value shifts it by padding plus its height the other way.
					if (baseline == ChartTextBaseline.Middle)
					{
						labelY -= textHeight / 2f;
					}
					else if (isNegative)
					{
						labelY += padding;
					}
					else
					{
						labelY = labelY - padding - textHeight;
					}
				}
				break;
			case ChartLabelPosition.Below:
				if (isHorizontal)
				{
					labelX += padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelX -= textWidth / 2f;
				}
				else
				{
					labelY = y - padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelX -= textWidth / 2f;
				}
				break;
			case ChartLabelPosition.Left:
				if (isHorizontal)
				{
					labelX += padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelX -= textWidth;
					labelY -= textHeight / 2f;
				}
				else
				{
					labelY = y - padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelX -= textWidth;
					labelY -= textHeight / 2f;
				}
				break;
			case ChartLabelPosition.Right:
				if (isHorizontal)
				{
					labelX += padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelY -= textHeight / 2f;
				}
				else
				{
					labelY = y - padding;
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelY -= textHeight / 2f;
				}
				break;
			// Covers Center and any other position: the box is centred on the point with no
			// padding.
			default:
				if (isHorizontal)
				{
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelY -= textHeight / 2f;
					labelX -= textWidth / 2f;
				}
				else
				{
					writer.SetDimensionsSimpleRotate(labelX, labelY, labelAngle);
					labelY -= textHeight / 2f;
					labelX -= textWidth / 2f;
				}
				break;
			}
			// Alignment comes from the configured position, not the resolved one, so when both
			// Position and Align are Auto the text is left-aligned.
			TextAlignment textAlign = GetTextAlign(position);
			textLines.Draw(writer, labelX, labelY, textAlign, color, null, 0f, false, false, false);
			writer.ResetDimensions();
		}

		/// <summary>
		/// An explicit Align wins. With Auto, Above, Below and Center centre the text, Left
		/// right-aligns it against the anchor, and anything else is left-aligned.
		/// </summary>
		private TextAlignment GetTextAlign(ChartLabelPosition labelPosition)
		{
			switch (align)
			{
			case ChartTextAlign.Auto:
				switch (labelPosition)
				{
				case ChartLabelPosition.Above:
				case ChartLabelPosition.Below:
				case ChartLabelPosition.Center:
					return TextAlignment.Center;
				default:
					if (labelPosition == ChartLabelPosition.Left)
					{
						return TextAlignment.Right;
					}
					return TextAlignment.Left;
				}
			case ChartTextAlign.Left:
				return TextAlignment.Left;
			case ChartTextAlign.Right:
				return TextAlignment.Right;
			case ChartTextAlign.Center:
				return TextAlignment.Center;
			case ChartTextAlign.Justify:
				return TextAlignment.Justify;
			default:
				return TextAlignment.Left;
			}
		}

		/// <summary>
		/// Unlike DrawLabel, places the label along its rotated direction, so padding and centring
		/// follow the angle instead of the page axes.
		/// </summary>
		internal void DrawRotatedLabel(ContentWriter writer, float x, float y, string text)
		{
			float textWidth = 0f;
			char[] chars = text.ToCharArray(0, text.Length);
			textWidth = ((!(width == 0f)) ? width : font.GetTextWidth(chars, fontSize));
			TextLayout2 textLines = font.GetTextLines(chars, textWidth, fontSize);
			if (!wrapText)
			{
				textLines.Height = textLines.GetTextHeight(1);
			}
			float textHeight = textLines.GetTextHeight();
			float labelPadding = padding;
			ChartLabelPosition labelPosition = position;
			double pi = Math.PI;
			float labelAngle = angle;
			if (labelAngle < -360f || labelAngle > 360f)
			{
				labelAngle %= 360f;
			}
			if (labelAngle < 0f)
			{
				labelAngle += 360f;
			}
			// Here Auto never resolves to Center, and an angle of 0 means Above.
			if (position == ChartLabelPosition.Auto)
			{
				if (labelAngle == 0f)
				{
					labelPosition = ChartLabelPosition.Above;
				}
				else if ((labelAngle > 0f && labelAngle <= 90f) || (labelAngle > 270f && labelAngle <= 360f))
				{
					labelPosition = ChartLabelPosition.Right;
				}
				else if (labelAngle > 90f && labelAngle <= 180f)
				{
					labelPosition = ChartLabelPosition.Left;
					labelAngle += 180f;
				}
				else if (labelAngle > 180f && labelAngle <= 270f)
				{
					labelPosition = ChartLabelPosition.Left;
					labelAngle -= 180f;
				}
			}
			// Tests the configured position, so only an explicit Center takes the centred path
			// below.
			if (position != ChartLabelPosition.Center)
			{
				// Direction from the point to the label: the angle itself for Right, plus 270° for
				// Above, plus 180° for Left and plus 90° for Below.
				float directionAngle = labelAngle;
				switch (labelPosition)
				{
				case ChartLabelPosition.Above:
					directionAngle += 270f;
					break;
				case ChartLabelPosition.Left:
					directionAngle += 180f;
					break;
				case ChartLabelPosition.Below:
					directionAngle += 90f;
					break;
				}
				// The anchor lies padding along that direction. Example: angle 0, Above and
				// padding 10 give direction 270 and an anchor at (x, y − 10). The perpendicular at
				// 360° then shifts x back by half the text width, which centres the text on the
				// point.
				double anchorX = (double)x + (double)labelPadding * Math.Cos((double)directionAngle * (pi / 180.0));
				double anchorY = (double)y + (double)labelPadding * Math.Sin((double)directionAngle * (pi / 180.0));
				float perpendicularAngle = directionAngle + 90f;
				double offsetX = 0.0;
				double offsetY = 0.0;
				if (labelPosition == ChartLabelPosition.Above || labelPosition == ChartLabelPosition.Below)
				{
					offsetX = Math.Cos((double)perpendicularAngle * pi / 180.0) * (double)textWidth / 2.0;
					offsetY = Math.Sin((double)perpendicularAngle * pi / 180.0) * (double)textWidth / 2.0;
				}
				else if (labelPosition == ChartLabelPosition.Left || labelPosition == ChartLabelPosition.Right)
				{
					offsetX = Math.Cos((double)perpendicularAngle * pi / 180.0) * (double)textHeight / 2.0;
					offsetY = Math.Sin((double)perpendicularAngle * pi / 180.0) * (double)textHeight / 2.0;
				}
				x = (float)(anchorX - offsetX);
				y = (float)(anchorY - offsetY);
				// Auto rotates by the turned angle, while an explicit position uses the raw Angle
				// property.
				if (position == ChartLabelPosition.Auto)
				{
					writer.SetDimensionsSimpleRotate(x, y, labelAngle);
				}
				else
				{
					writer.SetDimensionsSimpleRotate(x, y, angle);
				}
				// These final shifts put the correct edge or corner of the box at the anchor for
				// each side; Right needs none.
				switch (labelPosition)
				{
				case ChartLabelPosition.Above:
					y -= textHeight;
					break;
				case ChartLabelPosition.Left:
					x -= textWidth;
					y -= textHeight;
					break;
				case ChartLabelPosition.Below:
					x -= textWidth;
					break;
				}
				TextAlignment textAlign = GetTextAlign(labelPosition);
				textLines.Draw(writer, x, y, textAlign, color, null, 0f, false, false, false);
				writer.ResetDimensions();
			}
			else
			{
				// Centred path: rotates at the point and centres the box on it, with no padding.
				writer.SetDimensionsSimpleRotate(x, y, labelAngle);
				x -= textWidth / 2f;
				y -= textHeight / 2f;
				TextAlignment centerAlign = GetTextAlign(position);
				textLines.Draw(writer, x, y, centerAlign, color, null, 0f, false, false, false);
				writer.ResetDimensions();
			}
		}
	}
}
