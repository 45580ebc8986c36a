using App.Pdf.Writing;
using Graphics.BelleTor;
using BelleTor.Forms;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using BelleTor.PageElements.Forms;
using RichText;
using System;

namespace FormAppearance
{
	internal class CheckBoxAppearance2 : ContentCanvas
	{
		/// <summary>
		/// Ratio for placing cubic Bézier control points so that each curve approximates a quarter
		/// circle. DrawCircle and the arc methods write the same value as a literal.
		/// </summary>
		private const float CircleControlFactor = 0.5522848f;

		private CheckBoxFormField checkBox;

		private CheckStyle checkStyle;

		/// <summary>
		/// Set to -1 by the first constructor and to the passed object number by the second.
		/// OriginalObjectNumber returns it.
		/// </summary>
		private int originalObjectNumber;

		internal CheckBoxAppearance2(CheckBoxFormField field, float width, float height, CheckStyle style, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = -1;
			checkStyle = style;
			checkBox = field;
		}

		internal CheckBoxAppearance2(CheckBoxFormField field, int objectNumber, float width, float height, CheckStyle style, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = objectNumber;
			checkStyle = style;
			checkBox = field;
		}

		internal override int OriginalObjectNumber
		{
			get
			{
				return originalObjectNumber;
			}
		}

		/// <summary>
		/// The radius is half the smaller field side minus one point, so a 20 by 14 field gives 14
		/// / 2 - 1 = 6. A style that matches none of the four branches writes nothing.
		/// </summary>
		public void DrawAppearance()
		{
			float radius = 0f;
			radius = ((FieldHeight < FieldWidth) ? (FieldHeight / 2f - 1f) : (FieldWidth / 2f - 1f));
			if (checkStyle == CheckStyle.On)
			{
				DrawOn(radius);
			}
			else if (checkStyle == CheckStyle.Off)
			{
				DrawOff(radius);
			}
			else if (checkStyle == CheckStyle.OnDown)
			{
				DrawOnDown(radius);
			}
			else if (checkStyle == CheckStyle.OffDown)
			{
				DrawOffDown(radius);
			}
		}

		/// <summary>
		/// The off state is drawn first so the mark lands on top of it. For Circle, the mark is a
		/// dot of half the outer radius filled with the text colour, or black when none is set.
		/// </summary>
		private void DrawOn(float radius)
		{
			DrawOff(radius);
			if (checkBox.Symbol == FormSymbol.Circle)
			{
				Color2 color = GrayColor.Black;
				if (FormField.TextColor != null)
				{
					color = FormField.TextColor;
				}
				SetFillColor(color);
				Write_q_();
				DrawCircle(radius / 2f);
				Write_f();
				Write_Q();
			}
			else
			{
				DrawSymbol(checkBox);
			}
		}

		/// <summary>
		/// In the circle branch, the circle is filled with the background colour or white and then
		/// stroked with the border colour. Dashed borders get their dash pattern and other borders
		/// only a line width. Beveled and inset borders then stroke a right arc and a left arc,
		/// each shrunk by the border width. ResetDimensions follows each stroke because each arc
		/// method calls SetDimensionsSimpleRotate.
		/// </summary>
		private void DrawOff(float radius)
		{
			if (checkBox.Symbol == FormSymbol.Circle)
			{
				if (FormField.BackgroundColor != null)
				{
					FormField.BackgroundColor.DrawFill(this);
				}
				else
				{
					GrayColor.White.DrawFill(this);
				}
				Write_q_();
				DrawCircle(radius);
				Write_f();
				Write_Q();
				if (FormField.BorderStyle != null)
				{
					if (FormField.BorderStyle.Type == BorderStyleType.Dashed)
					{
						ApplyBorderStyle(FormField.BorderStyle);
					}
					else
					{
						Write_w_(FormField.BorderStyle.BorderWidth);
					}
				}
				if (FormField.BorderColor != null)
				{
					FormField.BorderColor.DrawStroke(this);
				}
				Write_q_();
				DrawCircle(radius);
				Write_s_();
				Write_Q();
				if (FormField.BorderStyle != null && (FormField.BorderStyle.Type == BorderStyleType.Beveled || FormField.BorderStyle.Type == BorderStyleType.Inset))
				{
					if (FormField.BackgroundColor != null)
					{
						if (FormField.BorderStyle.Type == BorderStyleType.Beveled)
						{
							// The beveled shade subtracts 0.25 from each channel, so a background
							// of (1, 0.8, 0.6) gives (0.75, 0.55, 0.35).
							float red = FormField.BackgroundColor.R - 0.25f;
							float green = FormField.BackgroundColor.G - 0.25f;
							float blue = FormField.BackgroundColor.B - 0.25f;
							WriteStrokeRgb(red, green, blue);
						}
						else
						{
							Write_G(new GrayColor(0.75293f));
						}
					}
					else
					{
						Write_G(new GrayColor(0.749023f));
					}
					DrawRightArc(radius - FormField.BorderStyle.BorderWidth);
					Write_S();
					ResetDimensions();
					if (FormField.BorderStyle.Type == BorderStyleType.Beveled)
					{
						GrayColor.White.DrawStroke(this);
					}
					else
					{
						Write_G(new GrayColor(0.501953f));
					}
					DrawLeftArc(radius - FormField.BorderStyle.BorderWidth);
					Write_S();
					ResetDimensions();
				}
				return;
			}
			// In the rectangle branch, the background is filled only when a background colour is
			// set.
			if (FormField.BackgroundColor != null)
			{
				FormField.BackgroundColor.DrawFill(this);
				Write_re(0f, 0f, FieldWidth, FieldHeight);
				Write_f();
			}
			if (FormField.BorderStyle != null)
			{
				ApplyBorderStyle(FormField.BorderStyle);
			}
			if (FormField.BorderColor != null)
			{
				FormField.BorderColor.DrawStroke(this);
			}
			// For underline borders, the stroke operator is written without first adding the
			// border rectangle.
			if (FormField.BorderStyle != null && FormField.BorderStyle.Type == BorderStyleType.Underline)
			{
				Write_s_();
				return;
			}
			// The border rectangle is inset by half the border width so the stroke stays inside
			// the field. Because borderWidth - borderWidth / 2 equals borderWidth / 2, a width of
			// 2 on a 20 by 14 field writes re 1 1 18 12.
			float borderWidth = ((checkBox.BorderStyle != null) ? checkBox.BorderStyle.BorderWidth : 1f);
			Write_re(borderWidth / 2f, borderWidth - borderWidth / 2f, FieldWidth - borderWidth, FieldHeight - borderWidth);
			Write_s_();
		}

		/// <summary>
		/// Same as DrawOn, but the mark is drawn over the pressed background.
		/// </summary>
		private void DrawOnDown(float radius)
		{
			DrawOffDown(radius);
			if (checkBox.Symbol == FormSymbol.Circle)
			{
				Color2 color = GrayColor.Black;
				if (FormField.TextColor != null)
				{
					color = FormField.TextColor;
				}
				SetFillColor(color);
				Write_q_();
				DrawCircle(radius / 2f);
				Write_f();
				Write_Q();
			}
			else
			{
				DrawSymbol(checkBox);
			}
		}

		/// <summary>
		/// The pressed look darkens the background by 0.25 per channel, or uses a fixed gray when
		/// there is no background colour. Beveled circles keep the plain background. The arcs swap
		/// order compared with DrawOff: the left arc gets the dark or black stroke and the right
		/// arc gets white.
		/// </summary>
		private void DrawOffDown(float radius)
		{
			if (checkBox.Symbol == FormSymbol.Circle)
			{
				if (FormField.BackgroundColor != null)
				{
					if (FormField.BorderStyle != null && FormField.BorderStyle.Type == BorderStyleType.Beveled)
					{
						FormField.BackgroundColor.DrawFill(this);
					}
					else
					{
						float red = FormField.BackgroundColor.R - 0.25f;
						float green = FormField.BackgroundColor.G - 0.25f;
						float blue = FormField.BackgroundColor.B - 0.25f;
						WriteFillRgb(red, green, blue);
					}
				}
				else
				{
					Write_g_(new GrayColor(0.749023f));
				}
				Write_q_();
				DrawCircle(radius);
				Write_f();
				Write_Q();
				if (FormField.BorderStyle != null)
				{
					if (FormField.BorderStyle.Type == BorderStyleType.Dashed)
					{
						ApplyBorderStyle(FormField.BorderStyle);
					}
					else
					{
						Write_w_(FormField.BorderStyle.BorderWidth);
					}
				}
				if (FormField.BorderColor != null)
				{
					FormField.BorderColor.DrawStroke(this);
				}
				Write_q_();
				DrawCircle(radius);
				Write_s_();
				Write_Q();
				if (FormField.BorderStyle != null && (FormField.BorderStyle.Type == BorderStyleType.Beveled || FormField.BorderStyle.Type == BorderStyleType.Inset))
				{
					if (FormField.BackgroundColor != null)
					{
						if (FormField.BorderStyle.Type == BorderStyleType.Beveled)
						{
							float shadeRed = FormField.BackgroundColor.R - 0.25f;
							float shadeGreen = FormField.BackgroundColor.G - 0.25f;
							float shadeBlue = FormField.BackgroundColor.B - 0.25f;
							WriteStrokeRgb(shadeRed, shadeGreen, shadeBlue);
						}
						else
						{
							GrayColor.Black.DrawStroke(this);
						}
					}
					else
					{
						Write_G(new GrayColor(0.749023f));
					}
					DrawLeftArc(radius - FormField.BorderStyle.BorderWidth);
					Write_S();
					ResetDimensions();
					GrayColor.White.DrawStroke(this);
					DrawRightArc(radius - FormField.BorderStyle.BorderWidth);
					Write_S();
					ResetDimensions();
				}
				return;
			}
			// Unlike DrawOff, the rectangle branch always fills the whole field, with the darkened
			// colour or the gray.
			if (FormField.BackgroundColor != null)
			{
				float fillRed = FormField.BackgroundColor.R - 0.25f;
				float fillGreen = FormField.BackgroundColor.G - 0.25f;
				float fillBlue = FormField.BackgroundColor.B - 0.25f;
				WriteFillRgb(fillRed, fillGreen, fillBlue);
			}
			else
			{
				Write_g_(new GrayColor(0.749023f));
			}
			Write_re(0f, 0f, FieldWidth, FieldHeight);
			Write_f();
			if (FormField.BorderStyle != null)
			{
				ApplyBorderStyle(FormField.BorderStyle);
			}
			if (FormField.BorderColor != null)
			{
				FormField.BorderColor.DrawStroke(this);
			}
			if (FormField.BorderStyle != null && FormField.BorderStyle.Type == BorderStyleType.Underline)
			{
				Write_s_();
				return;
			}
			float borderWidth = ((checkBox.BorderStyle != null) ? checkBox.BorderStyle.BorderWidth : 1f);
			Write_re(borderWidth / 2f, borderWidth - borderWidth / 2f, FieldWidth - borderWidth, FieldHeight - borderWidth);
			Write_s_();
		}

		/// <summary>
		/// Starts at the bottom point and writes four curves counter-clockwise around the field
		/// centre. For centre (10, 7) and radius 6, the offset is 6 × 0.5522848 ≈ 3.31. The first
		/// curve runs from (10, 1) to (16, 7) with control points (13.31, 1) and (16, 3.69).
		/// </summary>
		private void DrawCircle(float radius)
		{
			float centerX = FieldWidth / 2f;
			float centerY = FieldHeight / 2f;
			SetGraphicsMode();
			Write_m_(centerX, centerY - radius);
			Write_c(centerX + radius * 0.5522848f, centerY - radius, centerX + radius, centerY - radius * 0.5522848f, centerX + radius, centerY);
			Write_c(centerX + radius, centerY + radius * 0.5522848f, centerX + radius * 0.5522848f, centerY + radius, centerX, centerY + radius);
			Write_c(centerX - radius * 0.5522848f, centerY + radius, centerX - radius, centerY + radius * 0.5522848f, centerX - radius, centerY);
			Write_c(centerX - radius, centerY - radius * 0.5522848f, centerX - radius * 0.5522848f, centerY - radius, centerX, centerY - radius);
		}

		/// <summary>
		/// Writes the two quarter curves from the bottom point through the right side to the top,
		/// after calling SetDimensionsSimpleRotate with the centre and 45. Callers stroke the path
		/// and then call ResetDimensions.
		/// </summary>
		private void DrawRightArc(float radius)
		{
			float dx = FieldWidth / 2f;
			float dy = FieldHeight / 2f;
			SetDimensionsSimpleRotate(dx, dy, 45f);
			Write_m_(dx, dy - radius);
			Write_c(dx + radius * 0.5522848f, dy - radius, dx + radius, dy - radius * 0.5522848f, dx + radius, dy);
			Write_c(dx + radius, dy + radius * 0.5522848f, dx + radius * 0.5522848f, dy + radius, dx, dy + radius);
		}

		/// <summary>
		/// Mirror of DrawRightArc. It runs from the top point through the left side to the bottom.
		/// </summary>
		private void DrawLeftArc(float radius)
		{
			float dx = FieldWidth / 2f;
			float dy = FieldHeight / 2f;
			SetDimensionsSimpleRotate(dx, dy, 45f);
			Write_m_(dx, dy + radius);
			Write_c(dx - radius * 0.5522848f, dy + radius, dx - radius, dy + radius * 0.5522848f, dx - radius, dy);
			Write_c(dx - radius, dy - radius * 0.5522848f, dx - radius * 0.5522848f, dy - radius, dx, dy - radius);
		}

		/// <summary>
		/// Everything is clipped to the field inset by the border width inside a q/Q pair. For
		/// glyph symbols, the horizontal offset is half the space left beside the glyph: a field
		/// width of 20 and a glyph width of 8 give dx = 6. The vertical offset centres the
		/// ascender-to-descender midpoint. With ascender 800, descender -200 and size 10, the
		/// midpoint is 300 × 0.01 = 3, so a field height of 14 gives dy = 4.
		/// </summary>
		private void DrawSymbol(CheckBoxFormField field)
		{
			float borderWidth = ((checkBox.BorderStyle != null) ? checkBox.BorderStyle.BorderWidth : 1f);
			float width = FieldWidth;
			Write_q_();
			Write_re(borderWidth, borderWidth, FieldWidth - borderWidth * 2f, FieldHeight - borderWidth * 2f);
			Write_W();
			Write_n();
			if (field.Symbol != FormSymbol.Cross)
			{
				if (field.TextColor != null)
				{
					field.TextColor.DrawFill(this);
				}
				else
				{
					GrayColor.Black.DrawFill(this);
				}
				// The enum value, cast to char, is used directly as the glyph code in the field's
				// font.
				int symbol = (int)field.Symbol;
				float fontSize = field.FontSize;
				PdfFont font = field.Font;
				if (fontSize == 0f)
				{
					fontSize = CalculateSymbolFontSize((char)symbol, font);
				}
				TextMode = true;
				Font = font;
				Write_BT();
				Write_Tf(font, fontSize);
				float dx = (width - font.GetTextWidth(new char[1]
				{
					(char)symbol
				}, fontSize)) / 2f;
				float center = (font.Ascender + font.Descender) / 2f * (fontSize / 1000f);
				float dy = FieldHeight / 2f - center;
				Write_Td_(dx, dy);
				WriteSymbol(symbol);
				Write_ET();
			}
			else
			{
				// The cross is inset by the border width plus one, with the border width doubled
				// for beveled or inset borders. It is also inset by half the difference between
				// the sides, so it sits in a centred square. For a 20 by 14 field with border 1,
				// offsetX is 3 and the lines span x from 5 to 15 and y from 2 to 12.
				float offsetX = 0f;
				if (FormField.BorderStyle != null && (FormField.BorderStyle.Type == BorderStyleType.Beveled || FormField.BorderStyle.Type == BorderStyleType.Inset))
				{
					borderWidth *= 2f;
				}
				float offsetY;
				if (FieldWidth > FieldHeight)
				{
					offsetX = Math.Abs(FieldWidth - FieldHeight) / 2f;
					offsetY = 0f;
				}
				else
				{
					offsetX = 0f;
					offsetY = Math.Abs(FieldHeight - FieldWidth) / 2f;
				}
				float x = offsetX + borderWidth + 1f;
				float right = FieldWidth - (borderWidth + 1f) - offsetX;
				float y = offsetY + borderWidth + 1f;
				float top = FieldHeight - (borderWidth + 1f) - offsetY;
				// Line width is written as 1 whenever BorderWidth differs from 1. Dashed borders
				// also get the bytes from WriteSolidDash before the two lines.
				if (BorderWidth != 1f)
				{
					Write_w_(1f);
				}
				if (FormField.BorderStyle != null && FormField.BorderStyle.Type == BorderStyleType.Dashed)
				{
					WriteSolidDash();
				}
				Write_m_(x, y);
				Write_l_(right, top);
				Write_m_(right, y);
				Write_l_(x, top);
				Write_s_();
			}
			Write_Q();
		}

		/// <summary>
		/// Padding is twice BorderWidth, or three times when BorderWidth is above 1, and it is
		/// doubled again for beveled or inset borders. The target is 85% of the width minus
		/// padding. When the field is wider than tall, the height is used instead: 85% for '4' and
		/// 77% otherwise. For example, BorderWidth 1 on a 20 by 14 field gives 14 × 0.77 - 2 =
		/// 8.78. With a glyph width of 800, that becomes a font size of about 10.98.
		/// </summary>
		private float CalculateSymbolFontSize(char symbol, PdfFont font)
		{
			float padding = BorderWidth * 2f;
			if (BorderWidth > 1f)
			{
				padding = BorderWidth * 3f;
			}
			if (checkBox.BorderStyle != null && (checkBox.BorderStyle.Type == BorderStyleType.Beveled || checkBox.BorderStyle.Type == BorderStyleType.Inset))
			{
				padding *= 2f;
			}
			float size = FieldWidth * 0.85f - padding;
			if (symbol == '4')
			{
				if (FieldWidth > FieldHeight)
				{
					size = FieldHeight * 0.85f - padding;
				}
			}
			else if (FieldWidth > FieldHeight)
			{
				size = FieldHeight * 0.77f - padding;
			}
			int glyphWidth = font.GetGlyphWidth(symbol);
			return size * 1000.001f / glyphWidth;
		}

		/// <summary>
		/// Reserves seven bytes and writes the symbol's low byte between six fixed bytes. Codes
		/// above 255 lose their high bits in the byte cast.
		/// </summary>
		private void WriteSymbol(int symbol)
		{
			BufferChunk chunk = Buffer.ReserveSpace(7);
			chunk.WriteByte(40);
			chunk.WriteByte((byte)symbol);
			chunk.WriteByte(41);
			chunk.WriteByte(32);
			chunk.WriteByte(84);
			chunk.WriteByte(106);
			chunk.WriteByte(10);
		}

		/// <summary>
		/// Reserves seven bytes in the buffer and writes a fixed byte sequence.
		/// </summary>
		private void WriteSolidDash()
		{
			BufferChunk chunk = Buffer.ReserveSpace(7);
			chunk.WriteByte(91);
			chunk.WriteByte(93);
			chunk.WriteByte(32);
			chunk.WriteByte(48);
			chunk.WriteByte(32);
			chunk.WriteByte(100);
			chunk.WriteByte(10);
		}
	}
}
