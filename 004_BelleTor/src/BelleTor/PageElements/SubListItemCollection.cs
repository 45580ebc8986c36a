/*
 * Draws a sub-list's items and their numbered bullets, resuming from a LineSequence when a list
 * continues into a new area. Draw reads the resume index, moves the ListMarker on so numbering
 * continues, and then for each item either draws it whole, draws the part that fits and stops, or
 * stops without drawing. DrawBullet sets the text paint mode and font, places the bullet within
 * the bullet area by alignment and direction, and writes it. When the document is tagged, the
 * bullet is wrapped in the item's Label tag and AssignTags runs before each item is drawn.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	internal class SubListItemCollection : ListItemCollection
	{
		private SubList subList;
		private float bulletFontSize;

		internal SubListItemCollection(SubList parent) : base(parent)
		{
			subList = parent;
		}
		
		internal void DrawBullet(ContentWriter writer, float x, float y, string bullet, ListItemLayout item)
		{
			writer.SetTextMode();

			if (writer.Document.Tag != null)
			{
				// DrawOrder is bumped and the label tag is opened before the bullet text, then
				// closed by PdfDocumentHelper.EndMarkedContent after it, so the bullet is wrapped in its Label.
				writer.DocumentWriter.DrawOrder += 1;
				item.BulletTag.BeginMarkedContent(writer, item, x, y);
			}


			Color2 qFillColor = item.TextOutlineColor;
			float width = item.TextOutlineWidth;
			Color2 qFillColor2 = item.TextColor;

			// An outline colour with a positive width gives stroke, plus fill when a text colour
			// is set. Without an outline, a text colour gives fill alone, and with no colour at
			// all the text is invisible.
			if (qFillColor != null && width > 0)
			{
				if (qFillColor2 != null)
				{
					writer.SetTextRenderingMode(PaintMode.FillAndStroke);
					writer.SetStrokeColor(qFillColor);
					writer.SetFillColor(qFillColor2);
				}	
				else
				{
					writer.SetTextRenderingMode(PaintMode.Stroke);
					writer.SetStrokeColor(qFillColor);
				}
				writer.SetLineWidth(width);
			}
			else if (qFillColor2 != null)
			{
				writer.SetTextRenderingMode(PaintMode.Fill);
				writer.SetFillColor(qFillColor2);
			}
			else
			{
				writer.SetTextRenderingMode(PaintMode.Invisible);
			}


			// Here we only set the font based on BulletSize if it is not 0.
			// Otherwise we assume FontSize for BulletSize.
			if (item.BulletSize == 0)
			{
				bulletFontSize = item.FontSize;
			}else
			{
				bulletFontSize = item.BulletSize;
			}

			writer.SetFont(item.Font, bulletFontSize);

			// With a bullet area of 22 and a bullet 10 wide, left-to-right: Center moves x by 11 -
			// 5 = 6, Right by 22 - 10 = 12, and Left leaves it unchanged. Right-to-left mirrors
			// these shifts.
			if (item.BulletAlign == HorizontalAlignment.Center)
			{
				if (item.RightToLeft == false)
				{
					x = x + (item.BulletAreaWidth / 2) - (item.Font.GetTextWidth(bullet, bulletFontSize) / 2);
				}
				else
				{
					x = x - (item.BulletAreaWidth / 2) + (item.Font.GetTextWidth(bullet, bulletFontSize) / 2);
				}
			}
			else if (item.BulletAlign == HorizontalAlignment.Right)
			{
				if (item.RightToLeft == false)
				{
					x = x + item.BulletAreaWidth - item.Font.GetTextWidth(bullet, bulletFontSize);
				}
				else
				{
					x = x - item.BulletAreaWidth + item.Font.GetTextWidth(bullet, bulletFontSize);
				}
			}
			

			// The baseline comes from the item's FontSize and leading, not the bullet size, so the
			// bullet sits on the body text's baseline.
			float num3 = y + item.Font.GetBaseLine(item.FontSize, item.Leading);
			if (item.RightToLeft == true)
			{
				// For right-to-left, x moves across the indents and width to the far edge, and the
				// bullet's width is taken off so the text ends there.
				x = x + item.LeftIndent + item.RightIndent + item.Width;
				writer.Write_Tm(x -  item.Font.GetTextWidth(bullet, bulletFontSize), num3);
			}
			else
			{
				writer.Write_Tm(x, num3);
			}
			writer.ShowText(bullet.ToCharArray(), 0, bullet.Length, item.RightToLeft);
			if (writer.Document.Tag != null)
			{
				PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

		internal override float Draw(ContentWriter writer, float x, float y, LineSequence qIn, float availableHeight)
		{
			// ContinueAfter starts the numbering after the resume index, so a list continued in a
			// new area keeps counting instead of restarting.
			ListMarker qBulletCount = new ListMarker(subList.BulletType);
			// num is the index to resume at. num2 is 0 except when qIn sits on its second-to-last
			// entry (it takes the peeked value) or earlier (-1). Bullets are drawn only while it
			// is 0.
			int num = 0;
			int num2 = 0;
			LineSequence qInnerQIn = qIn;
			if (qIn != null)
			{
				object vStart = qIn.ReadNext();
				
				if (vStart != null)
				{					
					num = (int) vStart;
					qBulletCount.ContinueAfter(num);
				}

				qInnerQIn = qIn.Copy();
				if (qIn.GetCount() - 2 == qIn.GetPosition())
				{
					num2 = (int) qIn.PeekNext();
				}
			}
			for (int i = num; i <= Count - 1; i++)
			{
				ListItemLayout item = this[i];
				if (qIn != null)
				{
					if (qIn.GetPosition() < qIn.GetCount() - 2)
					{
						num2 = -1;
					}
					else if (qIn.GetCount() - 1 == qIn.GetPosition())
					{
						num2 = 0;
					}
				}
				float height = item.GetRequiredHeight(qInnerQIn);
				
				if (writer.Document.Tag != null)
				{
					// A single-line item that does not fit while num2 is 0 is drawn elsewhere, so
					// its tags are not created yet.
					bool mustStart = ((item.GetTextLineCount() == 1 && height > availableHeight && num2 == 0));
					AssignTags(writer, item, x, y, mustStart);
				}

				// Fits when strictly shorter than the space left, or when the area is full and the
				// item has one line. SplitAt uses <= here instead.
				if (height < availableHeight || (availableHeight == BaseHeight && item.LineCount == 1))
				{
					// The bullet is the prefix, then the characters from NextNumber, then the
					// suffix: a "(" prefix and ")" suffix wrap the number in brackets.
					string text = subList.BulletPrefix + new string(qBulletCount.NextNumber()) + subList.BulletSuffix;
					if ((num2 == 0 && subList.BulletType != SectionNumberStyle.None))
					{
						DrawBullet(writer, x, y + item.ListItemTopMargin, text, item);
					}
					y = item.Draw(writer, x, y, availableHeight, qIn);
					availableHeight -= height;
				}
				else
				{
					// Stops without drawing when the space left cannot hold the first line with
					// its margins (and the bottom margin for single-line items), or one line when
					// num2 is positive. None of these apply when the area is full with a
					// non-negative BaseHeight.
					if ((item.GetTextLineCount() > 1 && item.Leading + item.ListItemTopMargin > availableHeight && num2 == 0 && (availableHeight != BaseHeight || BaseHeight < 0)) || (item.GetTextLineCount() == 1 && item.Leading + item.ListItemTopMargin + item.ListItemBottomMargin > availableHeight && num2 == 0 && (availableHeight != BaseHeight || BaseHeight < 0)) || (num2 > 0 && item.Leading > availableHeight && (availableHeight != BaseHeight || BaseHeight < 0)))
					{
						break;
					}
					else
					{
						if (num2 == 0 && subList.BulletType != SectionNumberStyle.None)
						{
							string text = subList.BulletPrefix + new string(qBulletCount.NextNumber()) + subList.BulletSuffix;
							DrawBullet(writer, x, y + item.ListItemTopMargin, text, item);
						}
						// Otherwise the part that fits is drawn with the collection's base height,
						// and the loop ends so later items go to the next area.
						item.BaseHeight = BaseHeight;
						y = item.Draw(writer, x, y, availableHeight, qIn);
						break;
					}
				}
			}
			return y;
		}
	}
}
