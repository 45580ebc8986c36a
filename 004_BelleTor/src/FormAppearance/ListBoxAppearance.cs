/*
 * Writes a list box appearance stream: background fill, border, and then the item lines that fit.
 * DrawItems resolves the font, from the field font, its embedded copy, or the document's
 * substitute font. When no size is set, it sizes the font to the longest item name and counts how
 * many lines fit. It then scrolls so the first selected value can appear and fills a highlight
 * behind each selected row. Finally it writes one text line per visible item inside a clip
 * rectangle. The selected values come from the field Value split on commas.
 */
using Graphics.BelleTor;
using BelleTor.Forms;
using Core.BelleTor.IO;
using BelleTor.Merger.Forms;
using Core.BelleTor.Text;
using App.Pdf.Writing;
using RichText;
using System;
using System.Collections.Generic;

namespace FormAppearance
{
	internal class ListBoxAppearance : ContentCanvas
	{
		private ListBoxFormField listBox;

		private int originalObjectNumber;

		internal override int OriginalObjectNumber
		{
			get
			{
				return originalObjectNumber;
			}
		}

		internal ListBoxAppearance(ListBoxFormField field, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = -1;
			listBox = field;
		}

		internal ListBoxAppearance(ListBoxFormField field, int objectNumber, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = objectNumber;
			listBox = field;
		}

		/// <summary>
		/// The border rectangle is stroked before the items and appended again afterwards, so it is
		/// drawn over any highlights. The final stroke operator is written even when there is no
		/// border style.
		/// </summary>
		public void DrawAppearance()
		{
			if (FormField.BackgroundColor != null)
			{
				FormField.BackgroundColor.DrawFill(this);
				Write_re(0f, 0f, FieldWidth, FieldHeight);
				Write_f();
			}
			if (FormField.BorderColor != null)
			{
				FormField.BorderColor.DrawStroke(this);
			}
			bool underlined = false;
			// One point when the field has no border style.
			float borderWidth = ((listBox.BorderStyle != null) ? listBox.BorderStyle.BorderWidth : 1f);
			if (FormField.BorderStyle != null)
			{
				ApplyBorderStyle(FormField.BorderStyle);
				if (FormField.BorderStyle.Type == BorderStyleType.Underline)
				{
					Write_s_();
					underlined = true;
				}
				else
				{
					Write_re(borderWidth / 2f, borderWidth - borderWidth / 2f, FieldWidth - borderWidth, FieldHeight - borderWidth);
					Write_s_();
				}
			}
			if (listBox.Count > 0)
			{
				DrawItems();
			}
			if (FormField.BorderStyle != null && !underlined)
			{
				Write_re(borderWidth / 2f, borderWidth - borderWidth / 2f, FieldWidth - borderWidth, FieldHeight - borderWidth);
			}
			Write_s_();
		}

		private void DrawItems()
		{
			PdfFont font = listBox.Font;
			float fontSize = listBox.FontSize;
			Color2 textColor = FormField.TextColor;
			float width = FieldWidth;
			float height = FieldHeight;
			// Twice the border width, or 2 without a style, used as padding around the text.
			float borderWidth = ((listBox.BorderStyle != null) ? (listBox.BorderStyle.BorderWidth * 2f) : 2f);
			string[] items = listBox.GetItemNames();
			string longestItem = GetLongestItem(items);
			if (font != null)
			{
				Fonts = GetFonts(font);
			}
			else
			{
				// This throws unless substitute fonts are enabled and the document form has one
				// set.
				if (!FormField.UseSubstituteFont || (FormField.UseSubstituteFont && Document.Form.SubstituteFont == null))
				{
					throw new FormFieldException("One or more Form Field font not found.");
				}
				Font = (font = Document.Form.SubstituteFont);
			}
			if (Fonts != null)
			{
				// Prefers Fonts[1], which holds the original TrueType font, then Fonts[0], which
				// holds the embedded copy or a non-TrueType font, and finally the field font.
				font = ((Fonts[1] == null) ? ((Fonts[0] == null) ? listBox.Font : Fonts[0]) : Fonts[1]);
			}
			if (fontSize <= 0f)
			{
				fontSize = CalculateFontSize(longestItem.ToCharArray(), font, width - borderWidth * 2f);
			}
			// Line height comes from the bounding box in 1000-unit glyph space. A top of 900, a
			// bottom of -300 and size 10 give 12.
			float lineHeight = (font.BoundingBoxTop - font.BoundingBoxBottom) * fontSize / 1000f;
			float textX = borderWidth;
			float textY = 0f;
			// For height 50, padding 2 and line height 12, round(48 / 12) gives 4 lines. When no
			// line fits, the method returns before text mode or variable text is begun.
			int visibleLines = (int)Math.Round((height - borderWidth) / lineHeight);
			if (visibleLines <= 0)
			{
				return;
			}
			TextMode = true;
			BeginVariableText();
			Write_q_();
			Write_re(borderWidth / 2f, borderWidth - borderWidth / 2f, width - borderWidth, height - borderWidth);
			Write_W();
			Write_n();
			textY = height - lineHeight;
			int lineCount = items.Length;
			if (lineCount > visibleLines)
			{
				lineCount = visibleLines;
			}
			int firstItem = 0;
			int row = 0;
			// More than one comma-separated value without the MultiSelect flag throws. Values that
			// match no item are skipped.
			if (listBox.Value != null && !listBox.Value.Equals(string.Empty))
			{
				string[] values = listBox.Value.Split(',');
				if (values.Length > 1 && (listBox.Flags & FormFieldFlags.MultiSelect) != FormFieldFlags.MultiSelect)
				{
					throw new ColorException("The listbox does not have its multi select property set to true.");
				}
				for (int i = 0; i < values.Length; i++)
				{
					int selected = listBox.GetItemIndex(values[i]);
					if (selected == -1)
					{
						continue;
					}
					// Only the first value can scroll the list, and only when its index plus one
					// reaches the visible line count. With 10 items, 4 visible lines and a first
					// selection at index 5, firstItem becomes 10 - 5 = 5 and the selection moves
					// to row 0. Later values use their index minus firstItem.
					if (i == 0 && selected + 1 >= visibleLines)
					{
						if (items.Length == selected + 1)
						{
							firstItem = items.Length - (selected + 1);
						}
						else if (selected + 1 == visibleLines)
						{
							firstItem = items.Length - selected - 1;
						}
						else
						{
							firstItem = items.Length - selected;
						}
						selected -= firstItem;
						row = selected;
					}
					else
					{
						row = selected - firstItem;
					}
					// Row counts downward from the top, matching the item order, so the highlight
					// is placed below the top by BorderWidth plus row + 1 line heights.
					if (row <= visibleLines)
					{
						float rowY = height - BorderWidth - lineHeight * (row + 1);
						Write_rg_(new RgbColor(0.698044f, 0.705887f, 0.749023f));
						if (listBox.BorderStyle != null && (listBox.BorderStyle.Type == BorderStyleType.Beveled || listBox.BorderStyle.Type == BorderStyleType.Inset))
						{
							Write_re(borderWidth, rowY - borderWidth / 2f, width - borderWidth * 2f, lineHeight);
						}
						else
						{
							Write_re(borderWidth / 2f, rowY, width - borderWidth, lineHeight);
						}
						Write_f();
					}
				}
			}
			// The first baseline is one line below the top, raised by the font's bottom extent and
			// lowered by BorderWidth. With height 50, line height 12, bottom -300 and size 10,
			// that is 38 + 3 - BorderWidth.
			textY = textY - font.BoundingBoxBottom * fontSize / 1000f - BorderWidth;
			if (listBox.BorderStyle != null && (listBox.BorderStyle.Type == BorderStyleType.Beveled || listBox.BorderStyle.Type == BorderStyleType.Inset))
			{
				textY -= borderWidth / 2f;
				textX += borderWidth;
			}
			Write_BT();
			Write_Tf(font, fontSize);
			textColor.DrawFill(this);
			Write_Td_(textX, textY);
			WriteTextChars(items[firstItem].ToCharArray());
			Write_ET();
			// Each later line is one line height lower. The loop stops at the visible line count
			// or at the last item. Tf is written only in the first text object, which works
			// because the PDF text font persists across BT/ET.
			for (int j = 1; j < lineCount && firstItem < items.Length - 1; j++)
			{
				textY -= lineHeight;
				Write_BT();
				Write_Td_(textX, textY);
				WriteTextChars(items[++firstItem].ToCharArray());
				Write_ET();
			}
			Write_Q();
			EndVariableText();
		}

		/// <summary>
		/// Always returns two entries. A non-CJK TrueType font gives its embedded copy (an existing
		/// matching one from the form resources when FindFont finds it) and then the original. A
		/// CJK TrueType font gives null and the original. Any other font gives the font and then
		/// null.
		/// </summary>
		private List<PdfFont> GetFonts(PdfFont font)
		{
			PdfFont[] fonts = new PdfFont[2];
			PdfFont embeddedFont = null;
			if ((object)font is TrueTypeFont)
			{
				if (!((TrueTypeFont)(object)font).OutLineData.OS2Table.CjkFont)
				{
					embeddedFont = new EmbeddedFont((TrueTypeFont)(object)font, FontEmbedOptions.Default);
					if (Document.Form.NewResources.FindFont(embeddedFont) == null)
					{
						Document.Form.NewResources.AddFont(embeddedFont);
					}
					else
					{
						embeddedFont = Document.Form.NewResources.FindFont(embeddedFont);
					}
					Document.Form.NewResources.AddFont(embeddedFont);
					fonts[0] = embeddedFont;
				}
				fonts[1] = font;
			}
			else
			{
				fonts[0] = font;
			}
			List<PdfFont> list = new List<PdfFont>();
			PdfFont[] array = fonts;
			foreach (PdfFont item in array)
			{
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Returns the first name with the greatest length, so ties keep the earlier name. An empty
		/// array returns "".
		/// </summary>
		private string GetLongestItem(string[] items)
		{
			int maxLength = 0;
			string result = "";
			string[] array = items;
			foreach (string text in array)
			{
				if (maxLength < text.Length)
				{
					maxLength = text.Length;
					result = text;
				}
			}
			return result;
		}

		/// <summary>
		/// The size starts at 1 and grows by the step while the text fits. When it overflows, the
		/// size is stepped back and the step is halved. The search ends once the step is at most
		/// 0.01 after a back-off, or when the size reaches 1600. The result is clamped to the range
		/// 4 to 12. Beveled and inset borders first take four border widths off the available
		/// width, using 1 when the border width is zero.
		/// </summary>
		private float CalculateFontSize(char[] text, PdfFont font, float maxWidth)
		{
			bool searching = true;
			float fontSize = 1f;
			float step = 5f;
			if (listBox.BorderStyle != null && (listBox.BorderStyle.Type == BorderStyleType.Beveled || listBox.BorderStyle.Type == BorderStyleType.Inset))
			{
				float borderWidth = ((listBox.BorderStyle.BorderWidth == 0f) ? 1f : listBox.BorderStyle.BorderWidth);
				maxWidth -= borderWidth * 4f;
			}
			while (searching && !(fontSize >= 1600f))
			{
				if (!(font.GetTextWidth(text, fontSize) < maxWidth))
				{
					if (!(step > 0.01f))
					{
						fontSize -= step;
						searching = false;
						break;
					}
					fontSize -= step;
					step /= 2f;
				}
				else
				{
					fontSize += step;
				}
			}
			if (fontSize < 4f)
			{
				fontSize = 4f;
			}
			else if (fontSize > 12f)
			{
				fontSize = 12f;
			}
			return fontSize;
		}
	}
}
