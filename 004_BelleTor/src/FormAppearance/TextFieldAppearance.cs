/*
 * Writes a text field appearance stream: background fill, border, and then the field's Default
 * text. DrawText resolves the font the same way the list box does. When no size is given, it sizes
 * the font so the longest item name fits both width and height, clips to the inner area and writes
 * one line centred on the font bounding box. A Default equal to an item name is written as it is.
 * Otherwise Default is read as an index into the item names. An empty Default writes EditedValue
 * instead.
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
	internal class TextFieldAppearance : ContentCanvas
	{
		private TextFormField textField;

		/// <summary>
		/// Written only when Default is the empty string, so it must be set before DrawAppearance
		/// runs.
		/// </summary>
		private string editedValue = string.Empty;

		private int originalObjectNumber;

		internal string EditedValue
		{
			get
			{
				return editedValue;
			}
			set
			{
				editedValue = value;
			}
		}

		internal override int OriginalObjectNumber
		{
			get
			{
				return originalObjectNumber;
			}
		}

		internal TextFieldAppearance(TextFormField field, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = -1;
			textField = field;
		}

		internal TextFieldAppearance(TextFormField field, int objectNumber, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = objectNumber;
			textField = field;
		}

		/// <summary>
		/// Text is drawn only when Default is not null. A null Default leaves just the background
		/// and border.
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
			if (FormField.BorderStyle != null)
			{
				ApplyBorderStyle(FormField.BorderStyle);
				if (FormField.BorderStyle.Type == BorderStyleType.Underline)
				{
					Write_s_();
				}
				else
				{
					float borderWidth = ((textField.BorderStyle != null) ? textField.BorderStyle.BorderWidth : 1f);
					Write_re(borderWidth / 2f, borderWidth - borderWidth / 2f, FieldWidth - borderWidth, FieldHeight - borderWidth);
					Write_s_();
				}
			}
			if (textField.Default != null)
			{
				DrawText();
			}
		}

		private void DrawText()
		{
			PdfFont font = textField.Font;
			float fontSize = textField.FontSize;
			Color2 textColor = FormField.TextColor;
			TextMode = true;
			if (font != null)
			{
				Fonts = GetFonts(font);
			}
			else
			{
				if (!FormField.UseSubstituteFont || (FormField.UseSubstituteFont && Document.Form.SubstituteFont == null))
				{
					throw new FormFieldException("One or more Form Field font not found.");
				}
				Font = (font = Document.Form.SubstituteFont);
			}
			if (Fonts != null)
			{
				font = ((Fonts[1] == null) ? ((Fonts[0] == null) ? textField.Font : Fonts[0]) : Fonts[1]);
			}
			// One point when there is no border style or the border width is zero.
			float borderWidth = ((textField.BorderStyle != null) ? ((textField.BorderStyle.BorderWidth == 0f) ? 1f : textField.BorderStyle.BorderWidth) : 1f);
			string[] items = textField.GetItemNames();
			string longestItem = GetLongestItem(items);
			if (fontSize <= 0f)
			{
				fontSize = CalculateFontSize(longestItem.ToCharArray(), font, FieldWidth - borderWidth * 2f, FieldHeight - borderWidth * 2f);
			}
			BeginVariableText();
			Write_q_();
			// The clip is inset by two border widths horizontally and one vertically. The text
			// starts two border widths from the left edge.
			Write_re(borderWidth * 2f, borderWidth, FieldWidth - borderWidth * 4f, FieldHeight - borderWidth * 2f);
			Write_W();
			Write_n();
			Write_BT();
			Write_Tf(font, fontSize);
			textColor.DrawFill(this);
			float height = FieldHeight;
			Write_Td_(borderWidth * 2f, GetTextOffsetY(height, font, fontSize));
			if (textField.Default != string.Empty)
			{
				bool found = false;
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == textField.Default)
					{
						Write_Tj_(textField.Default.ToCharArray(), false);
						found = true;
						break;
					}
				}
				// With items {"A", "B"} and Default "1", no name matches, so "B" is written. A
				// value that is not numeric or is out of range writes nothing.
				if (!found && int.TryParse(textField.Default, out var index) && index >= 0 && index < items.Length)
				{
					Write_Tj_(items[index].ToCharArray(), false);
				}
			}
			else
			{
				WriteTextChars(EditedValue.ToCharArray());
			}
			Write_ET();
			Write_Q();
			EndVariableText();
		}

		/// <summary>
		/// Centres the bounding box midpoint on the field. A top of 900, a bottom of -300 and size
		/// 10 give a midpoint of 3, so a height of 20 returns 7.
		/// </summary>
		private float GetTextOffsetY(float height, PdfFont font, float fontSize)
		{
			float BBoxTop = 0f;
			float BBoxBottom = 0f;
			GetBoundingBox(ref BBoxTop, ref BBoxBottom, font);
			float center = (BBoxTop + BBoxBottom) / 2f * (fontSize / 1000f);
			return height / 2f - center;
		}

		private void GetBoundingBox(ref float top, ref float bottom, PdfFont font)
		{
			top = font.BoundingBoxTop;
			bottom = font.BoundingBoxBottom;
		}

		/// <summary>
		/// Same two-entry layout as the list box version: the embedded copy or a non-TrueType font
		/// at index 0, and the original TrueType font at index 1.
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
		/// Keeps the first longest name. An empty array gives "".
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
		/// The size grows while the text width stays below maxWidth and the default leading stays
		/// below maxHeight. It backs off and halves the step otherwise, stopping as in the list box
		/// search. Only a lower bound of 4 is applied. Beveled and inset borders take two border
		/// widths off both limits.
		/// </summary>
		private float CalculateFontSize(char[] text, PdfFont font, float maxWidth, float maxHeight)
		{
			bool searching = true;
			float fontSize = 1f;
			float step = 5f;
			float leading = 0f;
			if (textField.BorderStyle != null && (textField.BorderStyle.Type == BorderStyleType.Beveled || textField.BorderStyle.Type == BorderStyleType.Inset))
			{
				float borderWidth = ((BorderWidth == 0f) ? 1f : BorderWidth);
				maxWidth -= borderWidth * 2f;
				maxHeight -= borderWidth * 2f;
			}
			while (searching && !(fontSize >= 1600f))
			{
				float textWidth = font.GetTextWidth(text, fontSize);
				leading = font.GetDefaultLeading(fontSize);
				if (textWidth < maxWidth && leading < maxHeight)
				{
					fontSize += step;
					continue;
				}
				if (!(step > 0.01f))
				{
					fontSize -= step;
					searching = false;
					break;
				}
				fontSize -= step;
				step /= 2f;
			}
			if (fontSize < 4f)
			{
				fontSize = 4f;
			}
			return fontSize;
		}
	}
}
