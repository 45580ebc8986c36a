/*
 * Holds the text elements of one laid-out line and draws them left to right. Layout measures the
 * summed width and largest baseline, then applies the field's alignment to elements without their
 * own. It computes a left offset for right or centred content and passes each element to DrawLine,
 * advancing x by its width.
 */
using System.Collections.Generic;
using Graphics.BelleTor;
using Core.BelleTor.Text;

namespace RichText
{
	internal class TextLineGroup
	{
		private FormAppearance.TextFieldAppearance2 appearance;
		private List<TextElement> elements;
		private bool added;
		private bool newLineCreated;

		internal TextLineGroup(FormAppearance.TextFieldAppearance2 p)
		{
			appearance = p;
			elements = new List<TextElement>();
		}

		internal void Layout(float width, float pointX, float pointY, float left, float defHeight)
		{
			var hasBaseLineToMove = false;
			var tempBaseLine = 0F;
			var linesWidth = MeasureWidth(ref tempBaseLine, ref hasBaseLineToMove);

			foreach (var item in elements)
			{
				ApplyFieldAlignment(appearance.TextField.Align, item);

				if (item.Style.Align != TextAlignment.Left && elements.Count > 1)
				{
					// Example: width 200 and linesWidth 120 give left 80, or 40 when centred.
					left = width - linesWidth;

					if (item.Style.Align == TextAlignment.Center)
					{
						left = left / 2;
					}

					// The offset is kept only when the element's line box spans the width minus 2;
					// otherwise left is reset to zero.
					if (item.Lines.Width + 2 == width)
					{
						item.Lines.Width = item.Width;
					}
					else
					{
						left = 0F;
					}
				}

				// Moves every element to the largest baseline when a later element's baseline
				// exceeded the earlier maximum.
				if (hasBaseLineToMove)
				{
					item.Lines.SetBaseLine(tempBaseLine);
				}

				item.DrawLine(appearance, width, pointX, pointY, left, defHeight);

				pointX += item.Width;
			}
		}

		private void ApplyFieldAlignment(BelleTor.Forms.FieldAlignment alignment, TextElement item)
		{
			// Alignment set by the element's own style attribute takes precedence over the
			// field's.
			if (alignment != BelleTor.Forms.FieldAlignment.Left && !item.Style.IsAlignFromXml)
			{
				switch (alignment)
				{
					case BelleTor.Forms.FieldAlignment.Center:
						item.Style.Align = TextAlignment.Center;
						break;
					case BelleTor.Forms.FieldAlignment.Right:
						item.Style.Align = TextAlignment.Right;
						break;

				}
			}
		}

		internal bool Added
		{
			get { return added; }
			set { added = value; }
		}

		internal bool NewLineCreatedBecauseOfWidthChanges
		{
			get { return newLineCreated; }
			set { newLineCreated = value; }
		}

		internal List<TextElement> Elements
		{
			get
			{
				return elements;
			}
		}

		private float MeasureWidth(ref float baseLine, ref bool moreBaseLine)
		{
			var linesWidth = 0F;

			for (var i = 0; i < elements.Count; i++)
			{
				var item = elements[i];

				linesWidth += item.Width;

				if (item.BaseLine > baseLine)
				{
					baseLine = item.BaseLine;

					// A new maximum on the first element does not set the flag, so a line whose
					// first element is tallest keeps its baselines.
					if (i > 0)
					{
						moreBaseLine = true;
					}
				}
			}

			return linesWidth;
		}

		internal float MaxHeight()
		{
			var vertHeigth = 0F;

			foreach (var item in elements)
			{
				if (item.Height > vertHeigth)
					vertHeigth = item.Height;
			}

			return vertHeigth;
		}
	}
}
