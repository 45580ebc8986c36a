/*
 * Holds an axis label's text, font, size and colour, and lazily measures the label into cached
 * width, height and line-layout fields. MeasureWidth and MeasureHeight fill whichever cached size
 * is still zero or less, then wrap the text at the cached width. The Width and Height setters let
 * a caller preset those sizes, or clear them with 0. The rotation helpers turn the cached size
 * into the offset that places a rotated label against its anchor.
 */
using System;
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting.Axes
{
	internal abstract class AxisLabel
	{
		private string text;
		private PdfFont font;
		private float fontSize;
		private Color2 textColor;
		/// <summary>
		/// Line layout built at the cached width by either measuring method; null until one of them
		/// has run.
		/// </summary>
		private Core.BelleTor.Text.TextLayout2 textLines;
		private bool labelInternal;
		/// <summary>
		/// Zero or less means not yet measured, so setting 0 through Width or Height forces the
		/// next measurement to recompute.
		/// </summary>
		private float labelWidth;
		private float labelHeight;
		private float partition;

		internal AxisLabel(string text)
		{
			this.text = text;
		}

		internal AxisLabel(string text, PdfFont font, float fontSize, Color2 textColor)
		{
			this.text = text;
			this.font = font;
			this.fontSize = fontSize;
			this.textColor = textColor;
		}

		public string Text
		{
			get
			{
				return this.text;
			}

			set
			{
				this.text = value;
			}
		}

		public PdfFont Font
		{
			get
			{
				return this.font;
			}

			set
			{
				this.font = value;
			}
		}

		public float FontSize
		{
			get
			{
				return this.fontSize;
			}

			set
			{
				this.fontSize = value;
			}
		}

		public Color2 TextColor
		{
			get
			{
				return this.textColor;
			}

			set
			{
				this.textColor = value;
			}
		}

		internal float Partition
		{
			set
			{
				this.partition = value;
			}
		}

		/// <summary>
		/// Adds the height scaled by the first factor's magnitude to the width scaled by the
		/// second's: factors 0.5 and 0.866 on a 40 by 10 label give 5 + 34.64 = 39.64.
		/// </summary>
		internal double GetRotatedExtent(float textRotation, float widthHeight)
		{
			return System.Math.Abs(textRotation) * this.labelHeight + this.labelWidth * System.Math.Abs(widthHeight);
		}

		internal float MeasureWidth(bool useHeight, float width)
		{
			if (this.labelWidth <= 0)
			{
				this.labelWidth = this.Font.GetTextWidth(this.Text.ToCharArray(), this.fontSize);
				// float.MinValue means no limit; otherwise text 80 wide with a limit of 50 is
				// stored as 50 and wraps onto more lines below.
				if (width != float.MinValue)
				{
					if (this.labelWidth > width)
					{
						this.labelWidth = width;
					}
				}
			}

			if (this.labelHeight <= 0)
			{
				this.textLines = this.Font.GetTextLines(Text.ToCharArray(), this.labelWidth, float.MaxValue, this.fontSize);
				if (useHeight)
				{
					this.labelHeight = this.textLines.GetRequiredHeight();
				}
				else
				{
					this.labelHeight = this.textLines.GetTextHeight();
				}
			}

			return this.labelWidth;
		}

		internal float Width
		{
			set
			{
				this.labelWidth = value;
			}
		}

		internal float MeasureHeight(bool useHeight, float width)
		{
			// The text itself is not measured here: the width is the argument, or Partition when
			// the argument is float.MinValue.
			if (this.labelWidth <= 0)
			{
				if (width != float.MinValue)
				{
					this.labelWidth = width;
				}
				else
				{
					this.labelWidth = this.partition;
				}
			}

			if (this.labelHeight <= 0)
			{
				this.textLines = this.Font.GetTextLines(Text.ToCharArray(), this.labelWidth, float.MaxValue, this.fontSize);
				if (useHeight)
				{
					this.labelHeight = this.textLines.GetRequiredHeight();
				}
				else
				{
					this.labelHeight = this.textLines.GetTextHeight();
				}
			}

			return this.labelHeight;
		}

		internal float Height
		{
			set
			{
				this.labelHeight = value;
			}
		}

		internal float LabelWidth
		{
			get
			{
				return this.labelWidth;
			}
		}

		internal float LabelHeight
		{
			get
			{
				return this.labelHeight;
			}
		}

		internal float HalfHeight
		{
			get
			{
				return this.labelHeight / 2f;
			}
		}

		internal Core.BelleTor.Text.TextLayout2 TextLineList
		{
			get
			{
				return this.textLines;
			}
		}

		/// <summary>
		/// Works in whole degrees. At 90 or 270 it gives half the height, and at 0, 180 or 360 half
		/// the shorter of the cached and natural widths. Between those angles it scales the height
		/// by the sine magnitude. Angles below 0 or above 360 match no branch and give 0.
		/// </summary>
		internal float GetAnchorOffsetX(int textRotation, float textRotationSine)
		{
			float yOffset = 0;
			if (textRotation == 90 || textRotation == 270)
			{
				yOffset = this.labelHeight / 2;
			}
			else if (textRotation == 180 || textRotation == 0 || textRotation == 360)
			{
				// A cached width of 60 with text 40 wide gives 20, centring on the text rather
				// than the wider box.
				if (labelWidth > this.Font.GetTextWidth(this.Text, this.fontSize))
					yOffset = this.Font.GetTextWidth(this.Text, this.fontSize) / 2;
				else
					yOffset = labelWidth / 2;

			}
			else if ((textRotation > 0 && textRotation < 90) || (textRotation > 180 && textRotation < 270))
			{
				yOffset = System.Math.Abs(textRotationSine) * this.labelHeight;
			}
			else if ((textRotation > 90 && textRotation < 180) || (textRotation > 270 && textRotation < 360))
			{
				if (labelWidth > this.Font.GetTextWidth(this.Text, this.fontSize))
					yOffset = System.Math.Abs(textRotationSine) * this.Font.GetTextWidth(this.Text, this.fontSize);
				else
					yOffset = System.Math.Abs(textRotationSine) * this.labelWidth;

			}
			return yOffset;
		}

		/// <summary>
		/// Swaps the quadrant roles of GetAnchorOffsetX: between 0 and 90 it scales the shorter
		/// width by the sine, and between 90 and 180 it scales the height by the cosine.
		/// </summary>
		internal float GetAnchorOffsetY(int textRotation, float textRotationSine, float textRotationCosine)
		{
			float xOffset = 0;
			if (textRotation == 90 || textRotation == 270)
			{
				xOffset = this.labelHeight / 2;
			}
			else if (textRotation == 180 || textRotation == 0 || textRotation == 360)
			{
				if (labelWidth > this.Font.GetTextWidth(this.Text, this.fontSize))
					xOffset = Font.GetTextWidth(this.Text, this.fontSize) / 2;
				else
					xOffset = labelWidth / 2;
			}
			else if ((textRotation > 0 && textRotation < 90) || (textRotation > 180 && textRotation < 270))
			{
				if (labelWidth > Font.GetTextWidth(this.Text, fontSize))
					xOffset = System.Math.Abs(textRotationSine) * Font.GetTextWidth(this.Text, fontSize);
				else
					xOffset = System.Math.Abs(textRotationSine) * labelWidth;
			}
			else if ((textRotation > 90 && textRotation < 180) || (textRotation > 270 && textRotation < 360))
			{
				xOffset = System.Math.Abs(textRotationCosine) * this.labelHeight;
			}

			return xOffset;
		}

		internal bool LabelInternal
		{
			get
			{
				return this.labelInternal;
			}
			set
			{
				this.labelInternal = value;
			}
		}
	}
}
